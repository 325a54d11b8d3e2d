/// <summary>
/// Whether a block lies, and slides, along a row or along a column.
/// </summary>
public enum Orientation { Horizontal, Vertical }
