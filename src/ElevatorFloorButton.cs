/*
 * A button inside the car: interacting with it sends the linked elevator to the chosen floor at
 * its configured speed, through MoveToFloor. The focus prompt is always shown.
 */
using UnityEngine;

public class ElevatorFloorButton : Interactable
{
    public enum FloorNumber
    {
        Floor1,
        Floor2,
        Floor3
    }

    public FloorNumber moveToFloor;
    public Elevator elevatorScript;

    public override void OnInteract()
    {
        // Elevator ignores the request while it is moving or when the car is already at that
        // position.
        if (moveToFloor == FloorNumber.Floor1)
            elevatorScript.MoveToFloor(elevatorScript.floor1Position);
        else if (moveToFloor == FloorNumber.Floor2)
            elevatorScript.MoveToFloor(elevatorScript.floor2Position);
        else if (moveToFloor == FloorNumber.Floor3)
            elevatorScript.MoveToFloor(elevatorScript.floor3Position);

    }

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }
}
