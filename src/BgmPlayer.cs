/*
 * Loops a music clip on the GameObject's AudioSource by replaying it every itsLoopTime seconds
 * from the Start coroutine, which also records each loop's start time and count. Update uses that
 * start time and itsStartOffset to work out which beat of the loop is playing. It also applies the
 * shared static volume, scaled down by a fade factor once StopBgm is called, and destroys the
 * object when the fade reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BgmPlayer : MonoBehaviour
{
	public AudioClip itsAudioClip;
	public float itsStartOffset;
	public float itsLoopTime;
	public int itsBeatTotal;
	public string itsBgmTitle;
	private AudioSource itsAudioSource;
	private int itsLoopCount;
	private int itsBgmLoopCount;
	private float itsLoopStart;
	private int itsBeatCount;
	private float itsFadeScale;
	private float itsFadeSpeed;
	public static float itsSoundVolume = 0.3f;

	public virtual void Awake()
	{
		itsLoopCount = 0;
		itsBgmLoopCount = 0;
		itsLoopStart = 0;
		itsBeatCount = 0;
		itsFadeScale = 1;
		itsFadeSpeed = 0;
	}

	public virtual IEnumerator Start()
	{
		itsAudioSource = audio;
		itsAudioSource.volume = itsSoundVolume;
		while (true)
		{
			itsLoopCount += 1;
			itsLoopStart = Time.time;
			itsAudioSource.PlayOneShot(itsAudioClip, 1);
			yield return new WaitForSeconds(itsLoopTime);
		}
	}

	public virtual void Update()
	{
		int theLastBeat = itsBeatCount;
		// Beats are numbered 1 to itsBeatTotal. For example, with loop time 4, 8 beats, offset
		// 0.5, a loop start at 10 and a time of 11, this gives floor(0.5/4*8)+1 = 2.
		itsBeatCount = Mathf.Min(Mathf.FloorToInt((Time.time - itsStartOffset - itsLoopStart) / itsLoopTime * itsBeatTotal) + 1, itsBeatTotal);
		if (itsBeatCount != theLastBeat)
		{
			// A beat of 0 or below means the offset has not yet passed since the clip restarted.
			// After the first loop it is the previous loop's tail, so it wraps (0 to itsBeatTotal);
			// in the first loop it holds at 0.
			if (itsBeatCount <= 0)
			{
				if (1 < itsLoopCount)
				{
					itsBeatCount += itsBeatTotal;
				}
				else
				{
					itsBeatCount = 0;
				}
			}
			// The loop count shown to callers only advances once a positive beat of the new loop
			// is reached, so it lags the replay until the offset has passed.
			if (itsBgmLoopCount < itsLoopCount && 0 < itsBeatCount)
			{
				itsBgmLoopCount = itsLoopCount;
			}
		}
		if (0 >= itsFadeSpeed)
		{
			itsAudioSource.volume = itsSoundVolume;
		}
		else
		{
			itsFadeScale -= itsFadeSpeed * Time.deltaTime;
			if (0 >= itsFadeScale)
			{
				itsAudioSource.volume = 0;
				Destroy(gameObject);
			}
			else
			{
				itsAudioSource.volume = itsSoundVolume * itsFadeScale;
			}
		}
	}

	public virtual int GetLoopCount()
	{
		return itsBgmLoopCount;
	}

	public virtual int GetBeatCount()
	{
		return itsBeatCount;
	}

	public virtual void StopBgm(float theFadeTime)
	{
		if (itsFadeSpeed == 0)
		{
			// theFadeTime is in beats: seconds per beat times theFadeTime gives the fade length in
			// seconds. For example, loop 4, 8 beats and 4 beats gives a 2 s fade and a speed of
			// 0.5 per second. The 0.02 floor caps a fade at 50 s, and only the first call takes
			// effect.
			itsFadeSpeed = Mathf.Max(1 / (itsLoopTime / itsBeatTotal * theFadeTime), 0.02f);
		}
	}

	public virtual string RefBgmTitle()
	{
		return itsBgmTitle;
	}

	public static void SetSoundVolume(float theValue)
	{
		itsSoundVolume = theValue;
	}
}
