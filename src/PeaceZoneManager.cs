/*
 * Scatters peace zones at random points on the terrain in a ring around this object, keeps the
 * count of found zones, and tells GameManager when one zone or no zone is left. Spawning retries
 * random points until a spot is far enough from earlier zones and free of vegetation. GetNearest
 * serves the radar.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PeaceZoneManager : MonoBehaviour {

	public static PeaceZoneManager Instance;

	public int peaceZonesToSpawn;
	public int peaceZonesFound;

	public GameObject peaceZonePrototype;
	public float peaceZoneSpawnRadiusMin;
	public float peaceZoneSpawnRadiusMax;
	public float peaceZoneSpawnHeight;
	public float peaceZoneRadius;
	public float peaceZoneHeight;
	public float peaceZoneMinimumDistance;
	public string terrainLayerName;
	public string vegetationLayerName;

	public CanvasGroupFader counterFader;
	public Text counterText;

	public List<PeaceZone> peaceZones = new List<PeaceZone>();


	void Awake(){
		Instance = this;
	}

	void Start(){
		SpawnPeaceZones();
		UpdatePeaceZonesCounter();
	}

	public void FadeCounterIn(){
		counterFader.FadeIn();
	}

	public void FadeCounterOut(){
		counterFader.FadeOut();
	}

	public void OnDrawGizmosSelected(){
		Gizmos.color = Color.white;
		Vector3 currentPos = transform.position;
		currentPos.y = 0;
		Vector3 topLine = currentPos + new Vector3(0,peaceZoneSpawnHeight,0);
		// Draws the inner and outer spawn rings as cylinders from height 0 to the spawn height.
		DebugExtension.DebugCylinder(currentPos, topLine, peaceZoneSpawnRadiusMin, 0f, true);
		DebugExtension.DebugCylinder(currentPos, topLine, peaceZoneSpawnRadiusMax, 0f, true);
	}

	public void SpawnPeaceZones(){
		for(int i = 0; i < peaceZonesToSpawn ; i++){
			SpawnPeaceZone();
		}
	}

	public void SpawnPeaceZone() {
		Quaternion rotation;

		Vector3 spawnPos = GetValidSpawnPosition(out rotation);

		GameObject peaceZoneClone = Instantiate(peaceZonePrototype,spawnPos,rotation) as GameObject;
		peaceZoneClone.name = "PeaceZone";
		// Each zone is added to the list before the next spawn, so later zones keep their distance
		// from it.
		peaceZones.Add(peaceZoneClone.GetComponent<PeaceZone>());

	}

	public Vector3 GetValidSpawnPosition(out Quaternion rotation) {
		// After 250 tries the last candidate is used even if it failed the checks.
		int spawnAttempts = 250;
		Vector3 spawnPos;
		do{
			// Flattening a random unit vector and normalizing it gives a random horizontal
			// direction; the distance is then drawn between the minimum and maximum radius.
			spawnPos = Random.onUnitSphere;
			spawnPos.y = 0;
			spawnPos.Normalize();
			spawnPos = spawnPos * Random.Range(peaceZoneSpawnRadiusMin,peaceZoneSpawnRadiusMax);
			spawnPos = spawnPos + transform.position;
			spawnPos.y = peaceZoneSpawnHeight;
			RaycastHit hit;
			// A sphere dropped from the spawn height onto the terrain layer finds the ground
			// point; the mask is the single bit for that layer.
			Physics.SphereCast(spawnPos, peaceZoneRadius , Vector3.down, out hit,1000,1<<LayerMask.NameToLayer(terrainLayerName));
			spawnPos = hit.point;
			rotation = Quaternion.identity;
			// The zone is tilted to match the slope of the ground it landed on.
			rotation.SetFromToRotation(Vector3.up, hit.normal);
			spawnAttempts--;
		} while(!IsValidSpawnPosition(spawnPos) && spawnAttempts > 0);
		Debug.Log("Deciding peacezone position with "+spawnAttempts+" attempts left.");
		return spawnPos;
	}

	public bool IsValidSpawnPosition(Vector3 pos){
		// A spot is valid when it is not within the minimum distance of an earlier zone and an
		// upright capsule of the zone's size overlaps no vegetation.
		return !IsNearOtherPeaceZones(pos) && !(Physics.CheckCapsule(pos, pos+new Vector3(0, peaceZoneHeight, 0), peaceZoneRadius, 1<<LayerMask.NameToLayer(vegetationLayerName)));
	}

	public bool IsNearOtherPeaceZones(Vector3 pos){
		if(peaceZones.Count == 0){
			return false;
		}
		foreach(PeaceZone peaceZone in peaceZones){
			if(Vector3.Distance(peaceZone.transform.position, pos) < peaceZoneMinimumDistance) return true;
		}
		return false;
	}

	public void FindZone(){
		peaceZonesFound++;
		UpdatePeaceZonesCounter();
		// For example, with 5 zones, finding the fourth gives the all-but-one notice, and finding
		// the fifth fades the counter and opens the end wall.
		if(peaceZonesFound >= peaceZonesToSpawn) {
			FadeCounterOut();
			GameManager.Instance.NotifyCollectAll();
		}
		else if(peaceZonesFound+1 == peaceZonesToSpawn)
		{
			GameManager.Instance.NotifyCollectAllButOne();
		}
	}

	public void UpdatePeaceZonesCounter(){
		counterText.text = peaceZonesFound.ToString() + "/" + peaceZonesToSpawn.ToString();
	}

	public PeaceZone GetNearest(Transform center, out float distance)
    {
		PeaceZone nearest = null;
		float minDist = 99999999;
		float currentDist;
		Vector3 pos = center.position;
		foreach(PeaceZone zone in peaceZones){
			// Collected zones are destroyed, so they test as null and are skipped.
			if(!zone) continue;
			currentDist = Vector3.Distance(zone.transform.position, pos);
			if(currentDist < minDist){
				minDist = currentDist;
				nearest = zone;
			}
		}
		// If no zone is left, the result is null and the distance stays at 99999999.
		distance = minDist;
		return nearest;
	}
}
