using System;

/// <summary>
/// One action an object can play, with the names of its parameters.
/// </summary>
[Serializable]
public class MadAction {
	public string name;
	public string[] paramNames;
}
