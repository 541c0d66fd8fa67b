/*
 * An empty component that declares no fields and no behaviour.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GCHighscoreManager : MonoBehaviour 
{
}
