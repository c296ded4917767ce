/*
 * The start: does the host's part of the game. It loads HotelScene, then reads standard input a
 * line at a time, plays each line as input over frames of 1/60 s, and prints what a player would
 * see. A reload asked by the game (Restart) builds the scene again; it stops at the end of input
 * or when the game asks to quit.
 *   E Tab            keys pressed in one frame (E, Tab, Escape, F, X, F3, Space, ...)
 *   hold W 1.5       keys held for seconds: W/A/S/D walk, LeftShift sprints (hold W LeftShift 2)
 *   mouse 10 -5      the mouse moved in one frame: x turns right, y looks up
 *   wait 2           seconds pass
 *   click Use        a canvas button (Use, Resume, Restart, Quit, ConfirmQuit, VSync, ...), or an
 *                    inventory slot by its item's name
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float Frame = 1f / 60f;
    static HotelScene scene;
    static bool reload;

    static void Main()
    {
        Load();
        Report();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string problem = words.Length == 0 ? "Type keys to press (E, Tab, Escape), hold W 1, mouse 10 0, wait 1 or click Use." : Play(words);
            if (problem != null)
            {
                Console.WriteLine(problem);
                continue;
            }
            if (reload) Load();
            Report();
        }
        if (Application.quitRequested) Console.WriteLine("The game asked to quit.");
    }

    static void Load()
    {
        reload = false;
        scene = HotelScene.Load();
        SceneManager.sceneLoaded += (loaded, mode) => reload = true;
        Engine.Step(Frame);
    }

    static string Play(string[] words)
    {
        string verb = words[0].ToLowerInvariant();
        float number = 0;
        bool hasNumber = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        if (verb == "wait" && hasNumber)
        {
            Engine.Run(number, Frame);
            return null;
        }
        if (verb == "mouse" && words.Length == 3 && hasNumber && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
        {
            Engine.MoveMouse(x, number);
            Engine.Step(Frame);
            return null;
        }
        if (verb == "click" && words.Length == 2)
            return Click(words[1]);
        bool hold = verb == "hold";
        if (hold && !hasNumber) return "hold takes keys and seconds, as in: hold W 1.5";
        string[] names = hold ? words[1..^1] : words;
        var keys = new List<KeyCode>();
        foreach (string name in names)
        {
            if (!Enum.TryParse(name, true, out KeyCode key) || int.TryParse(name, out _)) return "Unknown key: " + name;
            keys.Add(key);
        }
        if (hold)
        {
            keys.ForEach(Engine.Hold);
            Engine.Run(number, Frame);
            keys.ForEach(Engine.Release);
        }
        else
        {
            keys.ForEach(Engine.Press);
            Engine.Step(Frame);
        }
        Engine.Run(0.5f, Frame);
        return null;
    }

    /// <summary>Calls what the named button is wired to, or clicks the inventory slot of that item.</summary>
    static string Click(string name)
    {
        var button = scene.buttons.Values.FirstOrDefault(b => b && b.name.Equals(name, StringComparison.OrdinalIgnoreCase) && b.gameObject.activeInHierarchy);
        var slot = scene.inventoryUI.slotParent.GetComponentsInChildren<InventorySlot>()
            .FirstOrDefault(s => s.icon.sprite && s.icon.sprite.name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (button) button.onClick.Invoke();
        else if (slot) slot.SlotClicked();
        else return "Nothing named " + name + " to click on screen.";
        Engine.Run(0.5f, Frame);
        return null;
    }

    static void Report()
    {
        var panels = new[] { scene.ui.pauseMenu, scene.ui.quitScreen, scene.ui.inventoryObject, scene.ui.infoObject, scene.ui.staminaGameObject }
            .Where(p => p.activeInHierarchy).Select(p => p.name).ToList();
        Console.WriteLine("prompt: " + (scene.prompt.promptObject.activeSelf ? "shown" : "hidden"));
        if (scene.dialogue.IsDialogueActive)
            Console.WriteLine($"dialogue: {scene.dialogue.nameText.text}: \"{scene.dialogue.lineText.text}\" (Space for more)");
        if (scene.ui.ReadingNote())
            Console.WriteLine($"note: {scene.ui.titleGui.text}: {scene.ui.noteGui.text}");
        Console.WriteLine("panels: " + (panels.Count > 0 ? string.Join(", ", panels) : "none") + (Time.timeScale == 0 ? "; paused" : "; running"));
        Console.WriteLine("inventory: " + (scene.inventory.GetAllItems().Count > 0 ? string.Join(", ", scene.inventory.GetAllItems()) : "empty")
            + (scene.ui.invOpen ? "; slots: " + string.Join(", ", scene.inventoryUI.slotParent.GetComponentsInChildren<InventorySlot>().Select(s => s.icon.sprite.name)) : "")
            + (scene.ui.infoObject.activeInHierarchy ? "; selected: " + scene.inventoryUI.infoName.text : ""));
        if (scene.door)
            Console.WriteLine($"door: {(scene.door.locked ? "locked" : "unlocked")}, turned {Quaternion.Angle(Quaternion.identity, scene.door.transform.rotation):F0} degrees");
        Vector3 facing = scene.player.transform.forward, look = scene.playerCamera.transform.forward;
        Console.WriteLine($"player: at {scene.player.transform.position}, facing {Mathf.Atan2(facing.x, facing.z) * Mathf.Rad2Deg:F0} degrees, looking {Math.Abs(Math.Asin(look.y) * Mathf.Rad2Deg):F0} degrees {(look.y < 0 ? "down" : "up")}");
    }
}
