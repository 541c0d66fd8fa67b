/*
 * Animates a pooled coin that pops out toward a random side, falls under extra force and bounces
 * three to five times, then fades and returns to the pool. OnSpawned resets the reused instance
 * and starts CheckBounce. CheckBounce runs the bounce loop and sizes the shadow through
 * ScaleShadow, and CoRemove fades the coin and despawns it. bounceHeight is the moving ground line
 * the coin is tested against.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DG.Tweening;
using PathologicalGames;

public class Debris : MonoBehaviour
{
	private int bounceCount;
	public float bounceHeight;
	public tk2dSprite sprite;
	public tk2dSprite shadow;
	public Rigidbody2D body;
	public Rigidbody2D shadowBody;
	private bool canCheck;
    public Transform shadowTransform;
    private string xDir = string.Empty;
    /// <summary>
    /// Extra downward force added on every loop step, on top of the rigidbody's own physics.
    /// </summary>
    private int gravity = -9250;
    private float maxShadowHeight = 250;
    private float maxShadowSize = 1;

	/// <summary>
	/// The pool calls this on each spawn, and it resets everything an earlier run changed. Scale
	/// starts at 0 so the coin grows in.
	/// </summary>
	void OnSpawned()
	{ 				
		sprite.color = new Color(1, 1, 1, 1);
		shadow.color = new Color(0, 0, 0, 0);
		sprite.transform.localRotation = Quaternion.Euler(Vector3.one);
		bounceCount = 0;
		body.isKinematic = false;		
		gameObject.transform.localScale = new Vector3(0,0,1);
		gameObject.transform.localPosition = Vector3.zero;
		sprite.SetSprite("coin0");
		shadow.SetSprite("coin0");		
		StartCoroutine(CheckBounce());		
	}

	private IEnumerator CheckBounce()
	{
		yield return new WaitForSeconds(0.05f);		
		int x = 0;
		// Range(1, 101) gives 1 to 100, so the values 1 to 49 pick left: 49 chances in 100.
		if(Random.Range(1, 101) < 50)
		{			
			x = Random.Range(-625, -55);
			xDir = "left";
		}
		else
		{
			x = Random.Range(55, 650);
			xDir = "right";
		}		

		int y = Random.Range(2811, 3550);
		// Random.Range(-500, 200) on ints gives -500 to 199, so the first ground line lies between
		// 199 units below and 500 units above the start.
		bounceHeight = transform.localPosition.y - Random.Range(-500, 200);
		
		body.AddForce(new Vector2(x, y), ForceMode2D.Impulse);		

		if(xDir == "right")
		{
			HOTween.To(sprite.transform, 0.5f, "localRotation", new Vector3(1, 1, Random.Range(0, -10)), false, EaseType.EaseOutSine, 0);
		}
		else
		{
			HOTween.To(sprite.transform, 0.5f, "localRotation", new Vector3(1, 1, Random.Range(0, 10)), false, EaseType.EaseOutSine, 0);
		}

		float scaleRand = Random.Range(0.9f, 1f);
		HOTween.To(gameObject.transform, 0.2f, "localScale", new Vector3(scaleRand, scaleRand, 1), false, EaseType.EaseOutSine, 0);				
		
		float bounceY = Random.Range(850, 2200);
		float bounceX = Random.Range(59, 100);
		if(xDir == "left")
			bounceX *= -1;
		int maxBounce = Random.Range(3, 6);
		canCheck = true;
        float currentDist = 0;

        while(canCheck)
        {
            body.AddForce(new Vector2(0, gravity), ForceMode2D.Force);

			// This is positive only while the coin is above the ground line; the shadow then sits
			// that far below the sprite, plus 10.
			float yShadow = (body.transform.localPosition.y - bounceHeight);	
            currentDist = Mathf.Abs(body.transform.localPosition.y - bounceHeight);
            ScaleShadow(currentDist);
			if(yShadow > 0)
			{
				shadow.color = new Color(0, 0, 0, 0.8f);
				shadow.transform.localPosition = new Vector3(0,-yShadow - 10, 0);
			}

			yield return new WaitForSeconds(0.01f);

			// On landing, vertical speed is zeroed before the new impulse so each bounce starts
			// from rest. The next ground line drops 15 to 54 units.
			if(transform.localPosition.y <= bounceHeight)
			{
				body.velocity = new Vector2(body.velocity.x, 0);
				bounceHeight = transform.localPosition.y - Random.Range(15, 55);
				body.AddForce(new Vector2(bounceX, bounceY), ForceMode2D.Impulse);
								
				AudioController.Play("coinBounce");	
				// Halving makes the bounces decay; for example bounceY goes 1600, then 800, then
				// 400.
				bounceY /= 2; 
				bounceX /= 2;	
				bounceCount++;
				switch(bounceCount)
				{
					case 1:
						sprite.SetSprite("coin1");
						shadow.SetSprite("coin1");
					break;
					case 2:
						sprite.SetSprite("coin2");
						shadow.SetSprite("coin2");
					break;
				}

				// maxBounce comes from Range(3, 6), so a coin bounces 3 to 5 times.
				if(bounceCount >= maxBounce)
				{
					shadow.transform.localPosition = new Vector3(0,-10,0);
					body.isKinematic = true;
					body.velocity = Vector2.zero;                                    
					body.angularVelocity = 0;					
					canCheck = false;
					StartCoroutine(CoRemove());
				}
			}
		}
        yield return null;        
	}	

	private IEnumerator CoRemove()
	{
		yield return new WaitForSeconds(0.5f);		
		HOTween.To(sprite, 1, "color", new Color(1, 1, 1, 0), false, EaseType.EaseOutSine, 0);
		HOTween.To(shadow, 1, "color", new Color(0, 0, 0, 0), false, EaseType.EaseOutSine, 0);

		yield return new WaitForSeconds(1f); 	
		PoolManager.Pools["Pool"].Despawn(transform, PoolManager.Pools["Pool"].transform);		
	}

    /// <summary>
    /// Shadow scale falls linearly with height: maxShadowSize × (250 − d) / 250. For d = 50, a =
    /// 1.25 and the scale is 0.8. At d = 250, a is infinite and the scale is 0, and the lower clamp
    /// keeps the scale near 1 on the ground.
    /// </summary>
    private void ScaleShadow(float distanceFromGround) 
    {        
        distanceFromGround = Mathf.Clamp(distanceFromGround, 0.0001f, maxShadowHeight);
        float a = maxShadowHeight / (maxShadowHeight - distanceFromGround);
        float b = maxShadowSize / a;
        shadowTransform.localScale = Vector3.one * b;
    }
}
