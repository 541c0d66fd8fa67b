/*
 * Implementers expose a read-only flag saying whether the instance is the singleton object.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
