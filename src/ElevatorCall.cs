/*
 * A hall call button: interacting with it summons the linked elevator to the floor this button
 * stands on, through CallElevator and its fixed slower speed. The prompt is always shown, whatever
 * state the elevator is in.
 */
using UnityEngine;

public class ElevatorCall : Interactable
{
    public enum FloorNumber
    {
        Floor1,
        Floor2,
        Floor3
    }

    public FloorNumber floorNumber;
    public Elevator elevatorScript;

    public override void OnInteract()
    {
        // Each enum value is mapped to the matching position field on the elevator; Elevator
        // ignores the call if it is already moving or already at that floor.
        if (floorNumber == FloorNumber.Floor1)
            elevatorScript.CallElevator(elevatorScript.floor1Position);
        else if (floorNumber == FloorNumber.Floor2)
            elevatorScript.CallElevator(elevatorScript.floor2Position);
        else if (floorNumber == FloorNumber.Floor3)
            elevatorScript.CallElevator(elevatorScript.floor3Position);

    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

}
