/*
 * Runs a collect-the-items round: Awake scatters NumberOfItems copies of one randomly chosen item
 * prefab and shows a preview copy in the search GUI, while Start scatters coins that respawn when
 * collected and add one point each. Each collected item updates the remaining-count text; after
 * the last, AllItemsFound fires and a reward screen appears on the GUI camera, whose
 * present-opened event resets the count and starts a new round. SpawnItem picks random spots in an
 * x/z box that are clear of colliders and have ground just below.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CreateItems : MonoBehaviour {
	public static readonly int RewardCoinNum = 10;

	public Item[] itemPrefabs;
	public ParticleSystem itemEffect;

	public int NumberOfItems = 5;
	public int NumberOfCoins = 10;
	Vector3 minPos = new Vector3(-60, 0, 190);
	Vector3 maxPos = new Vector3(60, 0, 10);
	public int ItemsFound;
	public Item coinPrefab;
	public AudioSource coinSound;
	public ParticleSystem coinEffect;
	public TextMesh itemText;
	public RewardScreen rewardScreenPrefab;
	public GameObject SearchItemGUI;
	public Camera GUICamera;
	public DistanceToItem itemNeedle;

	List<Item> items = new List<Item>();
	public event Action AllItemsFound;

	void Awake() {
		AddItems ();
	}

	void Start()
	{
		for(int i=0; i<NumberOfCoins; i++){
			
			SpawnItem(coinPrefab, coinEffect, gotCoin);
		}
	}

	public void AddItems()
	{

		var itemPrefab = itemPrefabs[UnityEngine.Random.Range(0, itemPrefabs.Length)];
		for(int i=0; i<NumberOfItems; i++) {

			var item = SpawnItem(itemPrefab, itemEffect, delegate(GameObject obj) {
				ItemsFound++;
				itemText.text = (NumberOfItems-ItemsFound)+" items left";

				if(ItemsFound >= NumberOfItems) {
					if(AllItemsFound != null) {
						AllItemsFound();
					}


					var rewardScreen = Instantiate(rewardScreenPrefab, Vector3.zero, Quaternion.identity);
					rewardScreen.transform.parent = GUICamera.transform;
					rewardScreen.transform.localPosition = new Vector3(0, 3, 5);
					// ItemsFound is reset before AddItems so the new round's label shows the full
					// count again.
					rewardScreen.PresentOpenedEvent += () => { ItemsFound=0; AddItems(); };

				}
			}); 
			// items is never cleared, so collected items stay in the list as destroyed entries,
			// which DistanceToItem skips.
			items.Add(item);
			item.tag = "SearchItem";
		}
		itemNeedle.items = items.ToArray ();

		// Only one preview is kept: the previous round's preview is destroyed before the new one
		// is added.
		if(SearchItemGUI.gameObject.transform.childCount > 0) {

			Destroy(SearchItemGUI.gameObject.transform.GetChild(0).gameObject);
		}

		var s = Instantiate<Item> (itemPrefab);
		s.gameObject.layer = LayerMask.NameToLayer("Gui");
		s.transform.parent = SearchItemGUI.gameObject.transform;
		s.transform.localScale = new Vector3(40, 40, 40);
		s.transform.localPosition = new Vector3(0, 0, 10);

		itemText.text = (NumberOfItems-ItemsFound)+" items left";
	}

	void gotCoin(GameObject g) {
		SpawnItem(coinPrefab, coinEffect, gotCoin);

		Scoring.scoreAdd(1);
	}

	public Item SpawnItem(Item prefab, ParticleSystem effect, Action<GameObject> gotCoin) {


		// Spawn height is 0.7 and the downward ray is 1 unit long, so ground must lie between y =
		// 0.7 and y = -0.3 for a spot to be accepted.
		var pos = new Vector3(UnityEngine.Random.Range(minPos.x, maxPos.x), 0.7f, UnityEngine.Random.Range(minPos.z, maxPos.z));
		// Retries draw from the same bounds and never stop if no free spot exists there.
		while(Physics.CheckSphere(pos, 0.4f) || !Physics.Raycast(pos, -Vector3.up, 1.0f))
			pos = new Vector3(UnityEngine.Random.Range(minPos.x, maxPos.x), 0.7f, UnityEngine.Random.Range(minPos.z, maxPos.z));

		var item = Instantiate(prefab, pos, prefab.transform.rotation);
		item.itemSound = coinSound;
		item.particleEffect = effect;
		item.transform.parent = gameObject.transform;
		// The passed callback is attached, not the gotCoin method, so items get the counting
		// delegate and coins get gotCoin.
		item.OnGotCoin += gotCoin;
		return item;

	}

	void Update(){
	}
}
