/*
 * Asset that stores one UnityEvent, so a configured list of callbacks can be shared as an asset.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "EventsSetting")]
public class EventSet : ScriptableObject
{
    public UnityEvent events;
}
