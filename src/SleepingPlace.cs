/*
 * Bed that can be used only at night. Use starts a sleep coroutine that runs an interface effect,
 * moves the sky clock forward eight hours, restores full health, sets warmth to half its maximum
 * and records the current position as the respawn point.
 */
using System;
using System.Collections;
using GameItems;
using UnityEngine;

public class SleepingPlace : InteractableBase
{
    public override GameObject icon { get; set; }

    public override float interactTime
    {
        get { return 1f; }
    }

    public override string path
    {
        get { return IconPath.SleepIcon.ToString(); }
    }

    public override bool canInteract
    {
        get { return SunController.isNight(); }
    }

    public override void Use()
    {
        Sleep();
    }

    public void Sleep()
    {
        if (SunController.isNight())
        {
            StartCoroutine(Sleeping());
        }
        // The icon is removed even when it is not night and nothing else happens.
        DespawnIcon();
    }

    public IEnumerator Sleeping()
    {
        StartCoroutine(InterfaceController.Instance.InterfaceSleep(3f, Color.black));
        // A real-time wait, so it is not affected by Time.timeScale; the state changes start after
        // 1.5 seconds.
        yield return new WaitForSecondsRealtime(1.5f);
        TOD_Sky.Instance.Cycle.DateTime = TOD_Sky.Instance.Cycle.DateTime.AddHours(8);
        PickupTrigger.instance.RemoveExtras();
        PlayerStats.instance.health_Level = PlayerStats.maxHealth;
        PlayerStats.instance.warm_Level = PlayerStats.maxWarmLevel / 2f;
        PlayerStats.instance.spawnPlace = PlayerStats.instance.transform.position;
    }
}
