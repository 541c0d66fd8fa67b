/*
 * Holds references to two tk2d sprites, primary and secondary, assigned from outside.
 */
using UnityEngine;

public class potionController : MonoBehaviour
{
    public tk2dSprite primary;
    public tk2dSprite secondary;
}
