/*
 * Static physics layer masks built from layer names; initialize must run before any raycast uses
 * them, or every mask stays zero.
 */
using UnityEngine;

public static class LayerMasks {
	public static int iGroundOnly;
	public static int iStructureAny;
	public static int iStructureNotCar;
	public static int iStructureTrigger;
	
	public static void initialize () {
		iGroundOnly = LayerMask.GetMask("Ground");
		iStructureAny = LayerMask.GetMask("Structure","Ground","Street","Car","Woods","Building","Toy");
		iStructureNotCar = LayerMask.GetMask("Structure","Ground","Street","Woods","Building","Toy");
		iStructureTrigger = LayerMask.GetMask("Trigger","Structure","Ground","Street","Car","Woods","Building","Toy");
	}
}
