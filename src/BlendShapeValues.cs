using System;

/// <summary>
/// Blend shape weights of one pose, by blend shape index.
/// </summary>
[Serializable]
public class BlendShapeValues {
	public int[] values;
}
