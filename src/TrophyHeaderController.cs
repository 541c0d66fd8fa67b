/*
 * Holds the text mesh that shows a trophy list header.
 */
using UnityEngine;

public class TrophyHeaderController : MonoBehaviour
{
    public tk2dTextMesh headerText;
}
