/*
 * Holds the text meshes for one trophy entry's score, name and rank.
 */
using UnityEngine;

public class TrophyScoreItemController : MonoBehaviour
{
    public tk2dTextMesh scoreText;
    public tk2dTextMesh playerNameText;
    public tk2dTextMesh rankText;
}
