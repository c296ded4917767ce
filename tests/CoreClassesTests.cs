/*
 * The rules of the game's own core classes that the jobs rest on, played through the scene of
 * example/ and the scripts that call them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;

public class CoreClassesTests
{
    /// <summary>
    /// staminaDrain of 1000 empties stamina within the first 0.3 s of sprinting. In the next
    /// second, with Shift still held, the player must cover 3 units (to one decimal), which is
    /// walking pace rather than sprinting. Stamina may rise only after Shift is released.
    /// </summary>
    [Fact]
    public void OnEmptyStaminaAHeldSprintWalksAndStaminaRefillsOnlyOnRelease()
    {
        var scene = HotelScene.Load();
        scene.controller.staminaDrain = 1000f;
        float last = 100f;
        // The handler keeps the last stamina value raised, starting from 100, so the first
        // assertion reads whatever was reported most recently.
        FirstPersonController.OnStaminaChange += s => last = s;
        Engine.Hold(KeyCode.W);
        Engine.Hold(KeyCode.LeftShift);
        Engine.Run(0.3f);
        float z = scene.player.transform.position.z;
        Engine.Run(1f);

        Assert.Equal(0f, last);
        Assert.Equal(3f, scene.player.transform.position.z - z, 1);
        Engine.Release(KeyCode.LeftShift);
        Engine.Run(0.5f);
        Assert.True(last > 0f);
    }

    /// <summary>
    /// The assertions imply a starting health of 100. 40 damage reports 60, then 60 more reports 0,
    /// and OnRespawn must follow in that order.
    /// </summary>
    [Fact]
    public void LethalDamageRaisesOnDamageWithZeroThenOnRespawn()
    {
        var scene = HotelScene.Load();
        var events = new List<string>();
        FirstPersonController.OnDamage += health => events.Add("damage " + health);
        FirstPersonController.OnRespawn += () => events.Add("respawn");

        scene.controller.TakeDamage(40f);
        scene.controller.TakeDamage(60f);

        Assert.Equal(new[] { "damage 60", "damage 0", "respawn" }, events);
    }

    /// <summary>
    /// Builds a 0.6×2×0.6 killer-tagged solid turned horizontally toward the world origin (from
    /// (8,0,8) it faces along (-8,0,-8)), with the agent and audio source HotelKiller uses.
    /// </summary>
    static HotelKiller AddOwner(HotelScene scene, Vector3 position)
    {
        GameObject owner = scene.AddSolid("Owner", position, new Vector3(0.6f, 2f, 0.6f));
        owner.tag = "Killer";
        owner.transform.rotation = Quaternion.LookRotation(new Vector3(-position.x, 0, -position.z));
        owner.AddComponent<NavMeshAgent>();
        owner.AddComponent<AudioSource>();
        return owner.AddComponent<HotelKiller>();
    }

    /// <summary>
    /// The desk is 4 units from the owner. There is no arrival after 1 s and exactly one after 4 s,
    /// with the owner standing exactly on the point, so the event fires once rather than every
    /// frame at the goal.
    /// </summary>
    [Fact]
    public void OwnerWalksToItsPointAndInvokesTheEventOnceOnArrival()
    {
        HotelKiller owner = null;
        Transform point = null;
        var scene = HotelScene.Load(s => { owner = AddOwner(s, new Vector3(8, 0, 8)); point = s.Add("Desk", new Vector3(8, 0, 12)).transform; });
        int arrivals = 0;
        var reached = new UnityEvent();
        reached.AddListener(() => arrivals++);

        owner.WalkTo(point, reached);
        Engine.Run(1f);
        Assert.Equal(0, arrivals);
        Engine.Run(3f);

        Assert.Equal(1, arrivals);
        Assert.Equal(point.position, owner.transform.position);
    }

    /// <summary>
    /// The owner at z=-8 faces the origin, and the wall at z=-4 starts inactive so the first check
    /// has a clear line. No step runs after the wall is enabled, so CanSeePlayer must account for
    /// colliders at the moment it is called.
    /// </summary>
    [Fact]
    public void OwnerSeesThePlayerInFrontButNotBehindAWall()
    {
        HotelKiller owner = null;
        GameObject wall = null;
        HotelScene.Load(s =>
        {
            owner = AddOwner(s, new Vector3(0, 1, -8));
            wall = s.AddSolid("Wall", new Vector3(0, 1, -4), new Vector3(4, 3, 0.2f));
            wall.SetActive(false);
        });
        Engine.Step();

        Assert.True(owner.CanSeePlayer());
        wall.SetActive(true);
        Assert.False(owner.CanSeePlayer());
    }

    /// <summary>
    /// Both doors take the item named Key. Using it through the inventory aimed at scene.door
    /// unlocks only that door and closes the inventory.
    /// </summary>
    [Fact]
    public void UsingTheKeyOnOneDoorLeavesAnotherLockedDoor()
    {
        DoorScript other = null;
        var scene = HotelScene.Load(s =>
        {
            other = s.AddSolid("OtherDoor", new Vector3(5, 1, 6), new Vector3(1.2f, 2, 0.2f)).AddComponent<DoorScript>();
            other.locked = true;
            other.keyName = "Key";
            other.removeKey = true;
        });
        Engine.Step();
        scene.inventory.AddItem("Key", "A brass room key.");

        scene.ui.InteractInventory(scene.door.gameObject);
        scene.inventoryUI.ChangeSelectedItem("Key");
        scene.inventoryUI.UseItem();

        Assert.False(scene.door.locked);
        Assert.True(other.locked);
        Assert.False(scene.ui.invOpen);
    }
}
