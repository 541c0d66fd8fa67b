using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TextBubble : MonoBehaviour {

    public tk2dSlicedSprite bg;
    public tk2dSlicedSprite shadow;
    public tk2dTextMesh text;

    /// <summary>
    /// Creates a text bubble in position specified with a message. Performs check against text length and spawns text bubble appropriatley
    /// </summary>
    public void CreateTextBubble(string bubbleText, Color32 bubbleColor, Vector3 bubblePos)
    {
        //First we set all alpha to 0
        bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0.0f);
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.0f);
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0.0f);

        //Get the estimate size of the label once we parse the text sent through
        Bounds boundSize = text.GetEstimatedMeshBoundsForString(bubbleText);

        //Now we assign the correct text to the mesh and center it to the sprite
        text.text = bubbleText;
        text.Commit();

        int sortLayer = GameController.Instance.GetNextHighestSortLayer();

        text.SortingOrder = sortLayer + 1;
        bg.SortingOrder = sortLayer;
        shadow.SortingOrder = sortLayer - 1;

        //Now we must set the position of the bg based on the extentsof the text
        bg.dimensions = new Vector2(boundSize.extents.x * 2 + 120.0f, boundSize.extents.y * 2 + 70.0f);
        shadow.dimensions = new Vector2(boundSize.extents.x * 2 + 120.0f, boundSize.extents.y * 2 + 70.0f);

        //Now we place the text (to center) inside the bg.
        text.transform.localPosition = new Vector3(-boundSize.extents.x, 15.0f, text.transform.localPosition.z);

        //Before placing it we shrink it to nothing, so it can expand on screen
        gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        //Set the position of the bubble
        gameObject.transform.position = bubblePos;
        //And we set the Z so the arrow is on the correct place
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0.0f);

        //Now we expand it to full size
        Holoville.HOTween.HOTween.To(transform, 0.5f,"localScale", Vector3.one ,false, EaseType.EaseOutBounce, 0);

        //Now tween text
        Holoville.HOTween.HOTween.To(text, 0.3f, new TweenParms().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 1.0f)));
        Holoville.HOTween.HOTween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 1.0f)));
        Holoville.HOTween.HOTween.To(shadow, 0.3f, new TweenParms().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.5f)));
    }


    /// <summary>
    /// Coroutine that removes the text bubble
    /// </summary>
    public IEnumerator CoRemove()
    {
        //Now tween text
        Holoville.HOTween.HOTween.To(text, 0.3f, new TweenParms().Prop("color", new Color(text.color.r, text.color.g, text.color.b, 0.0f)));
        Holoville.HOTween.HOTween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(bg.color.r, bg.color.g, bg.color.b, 0.0f)));
        Holoville.HOTween.HOTween.To(shadow, 0.3f, new TweenParms().Prop("color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.0f)));

        Holoville.HOTween.HOTween.To(transform, 0.5f, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 25, transform.localPosition.z), false, EaseType.EaseOutBounce, 0);

        yield return new WaitForSeconds(0.6f);

        PathologicalGames.PoolManager.Pools["Pool"].Despawn(transform, PathologicalGames.PoolManager.Pools["Pool"].transform); 
    }
}
