/*
 * Sorts road objects into a grid of 10-unit cells starting at world x and z -60. initialize must
 * run first to size the grid; mapRoads then registers each road in the cell under it and in the
 * neighbouring cells.
 */
using UnityEngine;
using System.Collections;

public class RoadMap : MonoBehaviour {

	public MapQuad[] quads;
	public int quadCx, quadCz;
	public MapQuad all = new MapQuad();

	public void initialize (int fieldCountX, int fieldCountZ)
	{
		this.quadCx = fieldCountX;
		this.quadCz = fieldCountZ;
		this.quads = new MapQuad [this.quadCx * this.quadCz];
		for (int q = 0; q < this.quads.Length; q++) {
			this.quads [q] = new MapQuad ();
		}
	}

	public void mapRoads ()
	{
		for (int r = 0; r < this.all.roads.Count; r++) 
		{
			GameObject road1 = this.all.roads [r] as GameObject;
			Vector3 pos1 = road1.transform.position;

			// Probes the road's position and the eight points 5 units away in x, z or both, so a
			// road near a cell edge is also listed in the neighbouring cells.
			Vector3 dif1 = Vector3.right * 5f;
			Vector3 dif2 = Vector3.forward * 5f;

			this.addNew (road1, pos1);
			this.addNew (road1, pos1 - dif2);
			this.addNew (road1, pos1 - dif1 - dif2);
			this.addNew (road1, pos1 - dif1);
			this.addNew (road1, pos1 + dif1 - dif2);
			this.addNew (road1, pos1 + dif1);
			this.addNew (road1, pos1 - dif1 + dif2);
			this.addNew (road1, pos1 + dif2);
			this.addNew (road1, pos1 + dif1 + dif2);
		}
	}

	private void showRoadMap ()
	{
		int countRoads = 0;
		int fdx = 0;
		Debug.Log ("Roadmap.Roads = " + this.all.roads.Count);
		Debug.Log ("Roadmap.Fields = " + this.quads.Length);
		for (fdx = 0; fdx < this.quads.Length; fdx++) 
		{
			int fieldCount = this.quads [fdx].roads.Count;
			Debug.Log ("Field " + fdx + " Road = " + fieldCount);
			countRoads += fieldCount;
		}
		Debug.Log ("Roadmap.Fields.RoadSum = " + countRoads);
	}

	public MapQuad findQuadAt (Vector3 pos)
	{
		// For example, x = -55 gives floor(5/10) = 0 and x = 3 gives cell 6; positions off the
		// grid return null, and addNew ignores them.
		int fx = Mathf.FloorToInt ((pos.x + 60f) / 10f);
		int fz = Mathf.FloorToInt ((pos.z + 60f) / 10f);
		bool inGrid = (fx >= 0 & fx < this.quadCx & fz >= 0 & fz < this.quadCz);
		return (inGrid) ? this.quads [fz * this.quadCx + fx] : null;
	}

	public void addNew (GameObject road, Vector3 pos)
	{
		MapQuad quad = this.findQuadAt (pos);
		if (quad != null)
			quad.addNew (road);
	}
}

public class MapQuad
{
	public int id = -1;
	public System.Collections.ArrayList roads = new System.Collections.ArrayList ();

	public void addNew (GameObject road)
	{
		// prüfen ob schon vorhanden
		int roadID = road.GetInstanceID ();
		// Only the last road added is remembered, so a road is skipped only when it repeats this
		// cell's previous addition.
		if (this.id == roadID)
			return;

		// Liste ergänzen
		this.id = roadID;
		this.roads.Add (road);
	}
}
