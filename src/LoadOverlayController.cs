/*
 * Holds inspector references to the loading overlay's sprites, flame flicker and particles for
 * other code to use; it has no logic.
 */
using UnityEngine;

public class LoadOverlayController : MonoBehaviour
{
	public tk2dSlicedSprite overlay;
	public tk2dSprite tinder;
	public tk2dSprite cauldron;
	public tk2dSprite cauldronBack;	
	public tk2dSprite flame;
	public tk2dSprite[] sprites;
	public loadFlameFlicker flicker;
	public SortingLayerExposed part;
	public ParticleSystem partSys;
}
