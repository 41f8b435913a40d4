/*
 * Health callback that returns an IEnumerator, so callers can run it as a Unity coroutine.
 */
using System.Collections;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IHealthUpdateAware
    {
        IEnumerator HealthUpdated(int healthChange, int healthFinal);
    }
}
