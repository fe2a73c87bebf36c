/*
 * Moves the player to this button's spawn point from the map, or completes a respawn from the
 * death screen. When the death screen is visible, the death animator is driven to respawn.
 * Otherwise both the map and main cameras swivel to the spawn's rotation if the spawn requests it.
 * In either case the active bike or the player's Armature is moved, along with the camera pivot;
 * then a sound plays and the map screen is toggled. onSelect pans the map to the spawn only under
 * controller input.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.Events;

public class SpawnPointMapButton : MonoBehaviour {
    [HideInInspector]
    public SpawnPoint spawnPoint;
    public AudioSource playerTeleportSource;

    public void teleportButtonPressed() {
        if (DeathScreenController.controller.isVisible) {

            DeathScreenController.controller.deathCanvasAnimator.SetBool("chooseRespawn", false);
            DeathScreenController.controller.deathCanvasAnimator.SetTrigger("respawn");
        } else {
            if (this.spawnPoint.shouldRotateCamera) {
                MapCameraController.controller.autoSwivelToCorrectRotation(this.spawnPoint.cameraRotationInt);
                MainCameraController.controller.autoSwivelToCorrectRotation(this.spawnPoint.cameraRotationInt);
            }
        }

        // The bike body is moved only when a player bike exists and is active; otherwise the
        // Armature child of the player is moved.
        if (BikeMovement.playerBike && BikeMovement.playerBike.bikeActive) {
            BikeMovement.playerBike.bikeBodyTransform.position = this.spawnPoint.worldPosition;
        } else {
            ScoreBoard.ownPlayer.transform.Find("Armature").position = this.spawnPoint.worldPosition;
        }

        playerTeleportSource.Play();
        PlayerRotation.current.cameraPivot.transform.position = this.spawnPoint.worldPosition;
        MapCameraController.controller.toggleMapScreen();
    }

    public void onSelect() {
        if (GameControls.controls.GetInputState () == InputState.Controller) {
            if (MapCameraController.controller != null) {
				MapCameraController.controller.moveMapToLocation (this.spawnPoint.worldPosition);
			}
		}
    }
}
