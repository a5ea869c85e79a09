using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;

using Assets.Scripts.InGame.Effect;
using Assets.Scripts.InGame.Sounds;
using Random = UnityEngine.Random;

public class GameEffect : Presenter
{
	private ResourceManager _rm;
	
	private HitEffect _hitEffect = null;
	private HitSound _hitSound = null;
	
	private SoundManager _sm;
	private Dictionary<string, List<GameObject>> _materialSounds = null;
	private Dictionary<EActorImpact, List<GameObject>> _actorHitSounds = null;
	
	private List<string> _highvolumeLevelObjects = null;

	protected override void Awake()
	{
		_materialSounds = new Dictionary<string, List<GameObject>>();
		_actorHitSounds = new Dictionary<EActorImpact, List<GameObject>>();
		_highvolumeLevelObjects = new List<string>();
	}
	
	public void Setup(GameObject hitEffect, GameObject hitSound)
	{
		_rm = Core.Presenter.Get<ResourceManager>();
		
		if(hitEffect != null)
		{
			GameObject effect = Object.Instantiate(hitEffect) as GameObject;
			
			_hitEffect = effect.GetComponent<HitEffect>();
			
			for(int i = 0; i != _hitEffect.materialEffects.Length; i++)
			{
				_rm.RegistGameObjectPool(_hitEffect.materialEffects[i].physicMaterial.name, _hitEffect.materialEffects[i].materialEffect, null, 8, 1);
			}
		}
		
		if(hitSound != null)
		{
			GameObject sound = Object.Instantiate(hitSound) as GameObject;
			sound.transform.parent = transform;
			_hitSound = sound.GetComponent<HitSound>();
			
			for(int i = 0; i < _hitSound.materialSounds.Count; i++)
			{
				HitSound.MaterialSoundInfo materialSound = _hitSound.materialSounds[i];
				
				List<GameObject> sounds = new List<GameObject>(materialSound.materialSound.Count);
				for(int j = 0; j < materialSound.materialSound.Count; j++)
				{
					GameObject effect = Object.Instantiate(materialSound.materialSound[j]) as GameObject;
					effect.transform.parent = sound.transform;
					sounds.Add(effect);

				}
				
				_materialSounds.Add(materialSound.physicMaterial.name, sounds);
			}
			
			for(int i = 0; i < _hitSound.hitSounds.Count; i++)
			{
				HitSound.HitSoundInfo hitInfo = _hitSound.hitSounds[i];
				
				List<GameObject> sounds = new List<GameObject>(hitInfo.hitSound.Count);
				for(int j = 0; j < hitInfo.hitSound.Count; j++)
				{
					GameObject effect = Object.Instantiate(hitInfo.hitSound[j]) as GameObject;
					effect.transform.parent = sound.transform;
					
					sounds.Add(effect);
				}
				
				_actorHitSounds.Add(hitInfo.type, sounds);
			}
			
			for (int i = 0; i < _hitSound.highVolumeLevelObj.Count; ++i)
			{
				_highvolumeLevelObjects.Add(_hitSound.highVolumeLevelObj[i]);
			}
		}
		
		_sm = Core.Presenter.Get<SoundManager>();
	}

	public void SpawnEffect(PhysicMaterial material, Vector3 pos, Vector3 normal)
	{
		string key = (material == null) ? "Metal" : material.name;
		GameObject effect = _rm.Spawn(key, pos, Quaternion.LookRotation(normal));
		if(effect == null) return;
		StartCoroutine(_Deactive(effect.GetComponent<ParticleSystem>().duration, key, effect));
	}

	public void SpawnSound(PhysicMaterial material, Vector3 position, bool isHighVolume = false)
	{
		string key = material == null ? "Metal" : material.name;
		List<GameObject> soundList = null;
		if (_materialSounds.TryGetValue(key, out soundList))
		{
			GameObject effect = soundList[Random.Range(0, soundList.Count)];
			if (null != effect.GetComponent<AudioSource>())
			{
				effect.GetComponent<AudioSource>().transform.position = position;
				if(false == _sm._EffectMute && false == _sm._CutSceneMute)
				{
#if Dedicated
#else
					if (isHighVolume)
					{						
						effect.GetComponent<AudioSource>().volume = 0.5f;
						effect.GetComponent<AudioSource>().Play();
					}
					else
					{
						
						effect.GetComponent<AudioSource>().volume = 0.25f;
						effect.GetComponent<AudioSource>().Play();
					}
#endif
				}
			}
		}
	}
	public void SpawnSound(EActorImpact type, Vector3 position, bool Isboss = false)
	{
		List<GameObject> soundList = null;
		if (_actorHitSounds.TryGetValue(type, out soundList))
		{
			GameObject effect = soundList[Random.Range(0, soundList.Count)];
			if (null != effect.GetComponent<AudioSource>())
			{
				effect.GetComponent<AudioSource>().transform.position = position;
				if (false == _sm._EffectMute && false == _sm._CutSceneMute)
				{
#if Dedicated
#else
					if (true == Isboss)
					{
						if (type == EActorImpact.Metal)
							effect.GetComponent<AudioSource>().volume = 1f;
					}
					else
					{
						if (type == EActorImpact.Metal)
							effect.GetComponent<AudioSource>().volume = 0.5f;
					}
					effect.GetComponent<AudioSource>().Play();
#endif
				}
			}
		}
	}
	public bool IsHighVolumeLevelObejct(string name)
	{
		if (0 < _highvolumeLevelObjects.Count)
		{
			if (_highvolumeLevelObjects.Contains(name))
				return true;
		}
		return false;
	}
	private IEnumerator _Deactive(float waitTime, string despawnkey, GameObject go)
	{
		yield return new WaitForSeconds(waitTime);
		
		_rm.Despawn(despawnkey, go);
	}
}
