// What the demo's scripts share.
public static class SENBDLGlobal {
	public static SENBDLMainCube mainCube;
}
