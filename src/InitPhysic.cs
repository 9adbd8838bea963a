/*
 * Switches off physics collisions between chosen layer pairs once, when the scene starts.
 */
using UnityEngine;

public class InitPhysic : MonoBehaviour {
	void Start () {
		// Shells never collide with other shells, whether from the same side or the opposite one.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyCannon"),LayerMask.NameToLayer("MyCannon"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsCannon"),LayerMask.NameToLayer("ItsCannon"));

		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsCannon"),LayerMask.NameToLayer("MyCannon"));

		// Each side's shells pass through that side's own tank layer.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyCannon"),LayerMask.NameToLayer("MyTank"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsCannon"),LayerMask.NameToLayer("ItsTank"));

		// Tanks do not collide with the "Plane" layer.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyTank"),LayerMask.NameToLayer("Plane"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsTank"),LayerMask.NameToLayer("Plane"));

		// Both tank layers pass through "GreenWall".
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsTank"),LayerMask.NameToLayer("GreenWall"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyTank"),LayerMask.NameToLayer("GreenWall"));

		// Both shell layers pass through "YellowWall", which LaserCannon's raycast also skips.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyCannon"),LayerMask.NameToLayer("YellowWall"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItsCannon"),LayerMask.NameToLayer("YellowWall"));
	}
}
