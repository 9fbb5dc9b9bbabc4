using System.Collections.Generic;

/// <summary>
/// The choices made while playing one scene (script is the scene's title).
/// </summary>
public class ScriptData {
	public string script;
	public List<ChoiceData> choicesMade = new List<ChoiceData>();

	/// <summary>
	/// Records the choice and makes sure this play is in the study data that is uploaded.
	/// </summary>
	public void AddChoiceMade(ChoiceData choice) {
		choicesMade.Add(choice);
		AnalyticsData data = GameControl.instance != null ? GameControl.instance.analyticsData : null;
		if (data != null && !data.scripts.Contains(this)) {
			data.scripts.Add(this);
		}
	}
}

/// <summary>
/// One choice: the prompt shown before it, the option picked, when the options appeared and
/// when one was picked, and the option's place in the unshuffled list.
/// </summary>
public class ChoiceData {
	public string prompt;
	public string choice;
	public float startTime;
	public float endTime;
	public int index;

	public ChoiceData(string prompt, string choice, float startTime, float endTime, int index) {
		this.prompt = prompt;
		this.choice = choice;
		this.startTime = startTime;
		this.endTime = endTime;
		this.index = index;
	}
}

/// <summary>
/// What AnalyticsDataCollector uploads: the system and every scene played with its choices. Not
/// [Serializable], so that the collector's field stays empty and takes GameControl's.
/// </summary>
public class AnalyticsData {
	public string operatingSystem;
	public List<ScriptData> scripts = new List<ScriptData>();
}
