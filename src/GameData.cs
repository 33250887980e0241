/*
 * Lazily created singleton holding the coin count and owned-vehicle names, saved as game.dat in
 * the persistent data path with coins on the first line and one vehicle name per following line.
 * Load swaps in a fresh object only when the file exists; names are stored without the "(Clone)"
 * suffix.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class GameData 
{
	public int coins;

	Dictionary<string, bool> vehicles = new Dictionary<string, bool>();

	GameData() {
	}

	static GameData instance = null;

	public static GameData getInstance() {
		if(instance == null) {
			instance = new GameData();
			instance.Load();
		}

		return instance;
	}

	public void addVehicle(string name) {
		name = name.Replace("(Clone)", string.Empty);

		// Every addition rewrites the whole file.
		getInstance().vehicles[name] = true;
		getInstance().Save();
	}

	public bool isVehicleOwned(string name)  {
		name = name.Replace("(Clone)", string.Empty);
		return getInstance().vehicles.ContainsKey(name);
	}

	public void Save() {
		List<string> lines = new List<string>();
		lines.Add(instance.coins.ToString());
		foreach (var vehicle in instance.vehicles.Keys) {
			lines.Add(vehicle);
		}
		File.WriteAllLines (Application.persistentDataPath + "/game.dat", lines.ToArray());
	}

	public void Load() {
		if(File.Exists(Application.persistentDataPath + "/game.dat")) {

			string[] lines = File.ReadAllLines (Application.persistentDataPath + "/game.dat");
			GameData data = new GameData();
			if(lines.Length > 0) {
				// An unparsable first line leaves coins at zero, as TryParse outputs zero on
				// failure.
				int.TryParse(lines[0], out data.coins);
			}
			for(int i = 1; i < lines.Length; i++) {
				if(lines[i].Length > 0) {
					data.vehicles[lines[i]] = true;
				}
			}
			instance = data;
		}
	}
}
