/*
 * A pickup effect placed on a platform. Enabling it resets it to the parent's origin and may shift
 * it sideways. DOAction plays a pooled explosion, hides the parent and raises the perfect scale
 * event.
 */
using UnityEngine;
using DG.Tweening;

namespace TalroDor.Boing{
public class ParticleEffectScaleToPick : SpriteScaleCollider
{
public Platform platformParent;
public GameObject parent;

float max = 1.4f; //no sair da platform

void OnEnable()
{
	if(parent == null)
	{
		parent = transform.parent.gameObject;
	}

	if(platformParent == null)
	{
		platformParent = transform.parent.GetComponent<Platform>();
	}

	transform.localPosition = Vector3.zero;
	DOMove();
}

void OnDisable()
{
	transform.DOKill(false);
	transform.localPosition = Vector3.zero;
}

void DOMove()
{
	if(parent == null)
	{
		parent = transform.parent.gameObject;
	}

	if(platformParent == null)
	{
		platformParent = transform.parent.GetComponent<Platform>();
	}


	// Once there are more than 50 platforms, about one time in five the x offset is drawn between
	// -max and max and then scaled by the platform's width ratio. For example, 1.0 with a cube x
	// of 2 and a default x of 4 gives 0.5.
	if(GlobalVariable.platformCount > 50)
	if(Util.GetRandomNumber(0f,100f) < 20f)
	{
	Vector3 tempPosition = transform.localPosition;
	tempPosition.x = Util.GetRandomNumber(-max,max);
	tempPosition.x *= platformParent.cube.localScale.x / platformParent.defaultScale.x;
	transform.localPosition = tempPosition;
	}
}

	public override void DOAction(Vector3 position)
	{
		if(parent == null)
		{
			parent = transform.parent.gameObject;
		}

		if(platformParent == null)
		{
			platformParent = transform.parent.GetComponent<Platform>();
		}

		
		ParticleSystem explosionParticle = PoolManager.instance.GetExplosionParticle();
        explosionParticle.transform.position = transform.position;
        // Random.Range with integers excludes the maximum, so 3 to 6 particles are emitted.
        explosionParticle.Emit(Random.Range(3,7));
		explosionParticle.Play(true);
		explosionParticle.gameObject.SetActive(true);
        
		parent.SetActive(false);
		ListenerManager.onPerfectScale.Invoke(true);
	}
}
}
