/*
 * Gives every active renderer under the assigned GAF clip the same sorting order.
 */
using GAF.Core;
using UnityEngine;

public class AlchiTutorialController : MonoBehaviour
{
    public GAFMovieClip swf;

    public void MoveToLayer(int layer)
    {
        Renderer[] rs = swf.GetComponentsInChildren<Renderer>();

        foreach(Renderer r in rs) r.sortingOrder = layer;
    }
}
