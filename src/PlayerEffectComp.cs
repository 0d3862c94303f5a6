/*
 * Holds the player's particle effects and plays or stops them when gameplay events call in, such
 * as pickups, color checks, fever, board contact, shields and energy. Several of these methods
 * also ask the CameraFilterComponent singleton to run a matching screen filter. Awake caches the
 * color modules, the board dust renderer and a fever particle found by scene path, so those
 * objects must exist before any other method runs.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;


public class PlayerEffectComp : MonoBehaviour
{
	public ParticleSystem ColorInParticle;
	public ParticleSystem ColorInDustParticle;
	public ParticleSystem CorrectColorParticle;
	public ParticleSystem WrongColorParticle;
	public ParticleSystem MagneticStart;
	public ParticleSystem MagneticWorking;
	public ParticleSystem HeartParticle;
	public ParticleSystem GoldParticle;
	public ParticleSystem SilverParticle;
	public ParticleSystem BronzeParticle;
	public ParticleSystem BoardDustParticle;
	ParticleSystemRenderer BoardDustRenderer;
	public ParticleSystem ArtifactParticle;
	public ParticleSystem jewelParticle;
	[Space]
	public ParticleSystem Min5BoxParticle;
	public ParticleSystem Min30BoxParticle;
	public ParticleSystem Min120BoxParticle;
	public ParticleSystem Min360BoxParticle;
	
	
	
	 /// <summary>
	 /// MainModule is a struct that points at the live system, so setting startColor on these
	 /// stored copies still changes the particles.
	 /// </summary>
	 ParticleSystem.MainModule colorInModule;
	 ParticleSystem.MainModule colorInDustModule ;

	ParticleSystem FeverParticle ;
	
	[Space]
	public ParticleSystem LineRunParticle ;
	public ParticleSystem FlipParticle;
	[Space]
	public ParticleSystem blood ;
	public ParticleSystem nengliang;
	public ParticleSystem fangyu1 ;
	public ParticleSystem fangyu2;
	public ParticleSystem fangyu3;
	void Awake()
	{
		colorInModule = ColorInParticle.main;
		colorInDustModule = ColorInDustParticle.main;
		
		BoardDustRenderer = BoardDustParticle.GetComponent<ParticleSystemRenderer>();
		// The particle is found by its hierarchy path under the main camera; if the path does not
		// resolve, GetComponent is called on null and Awake throws.
		FeverParticle = GameObject.Find("Main Camera/Fever Particle").GetComponent<ParticleSystem>();

	}

	public void MagneticEffectStart()
	{
		MagneticStart.Play ();
		MagneticWorking.Play ();
	}
	
	public void MagneticEffectStop()
	{
		MagneticWorking.Stop ();
	}

	public void HeartEffect()
	{
		HeartParticle.Play (true);
	}
	
	/// <summary>
	/// Any item type other than the three coin types plays nothing.
	/// </summary>
	public void CoinEffect(ItemType type)
	{
		if (type == ItemType.Bronze)
			BronzeParticle.Play ();
		else if (type == ItemType.Silver)
			SilverParticle.Play ();
		else if (type == ItemType.Gold)
			GoldParticle.Play ();
	}
	public void FeverEffect()
	{
		FeverParticle.Play ();
		Singleton<CameraFilterComponent>.Instance.DoEffect (CameraFilterComponent.Type.FEVER);
	}
	/// <summary>
	/// This plays the same fever particle as FeverEffect but skips the camera filter.
	/// </summary>
	public void PlayRightOnFeverEffect()
	{
		FeverParticle.Play ();
	}
	public void StopFeverEffect()
	{
		FeverParticle.Stop ();
	}
	
	public void CorrectParticle()
	{
		CorrectColorParticle.Play ();
		Singleton<CameraFilterComponent>.Instance.DoEffect (CameraFilterComponent.Type.CORRECT);
	}
	
	public void WrongParticle()
	{
		WrongColorParticle.Play ();
		Singleton<CameraFilterComponent>.Instance.DoEffect (CameraFilterComponent.Type.WRONG);
	}
	

	public void ChangeEffect(Color inColor,Color outColor)
	{
		// Alpha is forced to 1 so the colored particles start fully opaque.
		inColor.a = 1;
		outColor.a = 1;
		colorInModule.startColor = inColor;
		colorInDustModule.startColor   =  inColor;
		ColorInParticle.Play();
		ColorInDustParticle.Play();
	}
	
	public void BoardDust(bool isJump)
	{
		// Dust starts only on a jump when it is not already playing. Every other call stops it,
		// including a jump that arrives while the dust is already playing.
		if (isJump && !BoardDustParticle.isPlaying)
		{
			BoardDustParticle.Play();
		}
		else
		{
			BoardDustParticle.Stop();
		}



	}

	public void ChangeBoardDustColor(Color color)
	{
		GraphicUtils.SetColor(GlobalShaderProps.OneColor,color,BoardDustRenderer.material);
	}

	public void GetArtifact(){
		ArtifactParticle.Play ();
	}
	public void JewelEffect()
	{
		jewelParticle.Play ();
	}

	
	public void GetAdBox(AdBox.AdBoxType type)
	{
		switch (type)
		{
			
			case AdBox.AdBoxType.Min5:
				// Unity's bool conversion skips ad box particle slots that are unassigned or
				// destroyed, so those slots are optional.
				if (Min5BoxParticle)
				{
					Min5BoxParticle.Play();
				}
				break;
			case AdBox.AdBoxType.Min30:
				if (Min30BoxParticle)
				{
					Min30BoxParticle.Play();
				}
				break;
			case AdBox.AdBoxType.Min120:
				if (Min120BoxParticle)
				{
					Min120BoxParticle.Play();
				}
				break;
			case AdBox.AdBoxType.Min360:
				if (Min360BoxParticle)
				{
					Min360BoxParticle.Play();
				}
				break;
		}
	}

	public void BloodEffect()
	{
		blood.Play ();
		Debug.Log("显示加血数字");
	}

	public void DefenseEffect(float time)
	{
		
		StartCoroutine (Def(time));
	}


	
	/// <summary>
	/// Runs three shield stages: fangyu1 plays at once, fangyu2 plays from 1 s until time minus 1
	/// s, then fangyu3 plays. With time 5, fangyu2 runs for 3 s.
	/// </summary>
	IEnumerator Def(float time)
	{
		
		fangyu1.Play ();
		yield return new WaitForSeconds (1);
		fangyu2.Play ();
		yield return new WaitForSeconds (time-2);
		fangyu2.Stop ();
		fangyu3.Play ();
		yield return new WaitForSeconds(1);
		
	}
	public void nengliangEffect(float time)
	{
		

		StartCoroutine (neng(time));
	}


	/// <summary>
	/// Nothing follows the wait, so this coroutine never stops the energy effect itself.
	/// </summary>
	IEnumerator neng(float time)
	{
		
		nengliang.Play ();

		yield return new WaitForSeconds(time);
		
	}


	
	
}
