/// <summary>
/// Converts between cell names such as "e4" and board indices, a1 = 0 to h8 = 63.
/// </summary>
public static class cgGlobal {
	// "a1" = 0, "h1" = 7, "a2" = 8 ... "h8" = 63
	public static byte IndexFromCellName(string name) {
		return (byte)((name[1] - '1') * 8 + name[0] - 'a');
	}

	public static string CellNameFromIndex(int index) {
		return "" + (char)('a' + index % 8) + (char)('1' + index / 8);
	}
}
