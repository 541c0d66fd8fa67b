/*
 * Plays sound effects at set frames of a GAF animation. On start it finds child clips by exact
 * object name and adds frame triggers to them. Each trigger's handler plays one named sound unless
 * mute is set.
 */
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

public class AlchiSoundController : MonoBehaviour
{
    public GAFMovieClip clip;
    public bool mute;

    void Start()
    {
        // Replaces any clip assigned in the Inspector with the GAFMovieClip on this same object,
        // so that component must be present here.
        clip = GetComponent<GAFMovieClip>();

        // With default arguments, inactive children are skipped, so clips disabled at Start never
        // get triggers.
        GAFMovieClip[] clips = clip.GetComponentsInChildren<GAFMovieClip>();

        foreach (GAFMovieClip c in clips)
        {
            if (c.name == "74_clip")
            {
                c.addTrigger(WaterDrop, 60);
                c.addTrigger(WaterDrop, 264);
            }
            if (c.name == "65_clip")
            {
                c.addTrigger(Shake, 51);
            }
            if(c.name == "63_clip")
            {
                c.addTrigger(Crush, 8);
            }
            if(c.name == "66_clip")
            {
                c.addTrigger(Grind, 300);
            }
        }
    }

    void WaterDrop(GAFBaseClip clip)
    {
        // mute is checked each time a trigger fires, so setting it at runtime silences later
        // sounds without removing the triggers.
        if (!mute) AudioController.Play("drops");
    }

    void Crush(GAFBaseClip clip)
    {
        if (!mute) AudioController.Play("alchiCrush");
    }

    void Shake(GAFBaseClip clip)
    {
        if (!mute) AudioController.Play("alchiShake");
    }

    void Grind(GAFBaseClip clip)
    {
        if (!mute) AudioController.Play("alchiGrind");
    }
}
