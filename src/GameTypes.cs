using UnityEngine;

/// <summary>
/// Static settings the subsystems read; GameController fills them before anything starts.
/// </summary>
public static class Game {
	public static class Audio {
		public static bool disabled;
	}

	public static class Grafix {
		public static int fillRate;
		public static int shaderLevel;
		public static bool useShadowSprites;
		public static bool useGroundDecoration;
	}

	public static class Controls {
		public static bool touchSupport;
		public static int fingersUsed;
	}

	public static class Basics {
		public static Platform platform;
	}
}

public static class AppHelper {
	public static void Quit() {
		Application.Quit();
	}
}

/// <summary>
/// One truck slogan in three rows; a struct, so ThreeLiners.item needs no instance.
/// </summary>
public struct ThreeLiner {
	public string row1;
	public string row2;
	public string row3;
}

/// <summary>
/// One rig joint and its swing angle; a struct, so GuyRig sets the array's elements in place.
/// </summary>
[System.Serializable]
public struct GuyNode {
	public GameObject gob;
	public float ax;
}

[System.Serializable]
public class MissionTimes {
}

[System.Serializable]
public class MissionValues {
}
