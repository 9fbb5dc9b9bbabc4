using System;
using System.Collections.Generic;

/// <summary>
/// List helpers: flattening and describing the book's pages, shuffling.
/// </summary>
public static class ListExtensions {
	public static IEnumerable<T> Condense<T>(this List<List<T>> pages) {
		List<T> all = new List<T>();
		foreach (List<T> page in pages) {
			all.AddRange(page);
		}
		return all;
	}

	// Fisher-Yates, in place.
	public static void Shuffle<T>(this IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	/// <summary>
	/// One entry per page: its number (from 1) and how many items it holds.
	/// </summary>
	public static List<MyKeyValue> ToDisplayable<T>(this List<List<T>> pages) {
		List<MyKeyValue> shown = new List<MyKeyValue>();
		for (int i = 0; i < pages.Count; i++) {
			shown.Add(new MyKeyValue { key = i + 1, value = pages[i].Count });
		}
		return shown;
	}
}

// A page of the book: its number and how many items it holds.
[Serializable]
public class MyKeyValue {
	public int key;
	public int value;
}

public static class ChoiceExtensions {
	/// <summary>
	/// The choices still offered: a once-only choice goes after it has been picked.
	/// </summary>
	public static List<IndexAndContent> AvailableChoices(this List<IndexAndContent> choices) {
		List<IndexAndContent> available = new List<IndexAndContent>();
		foreach (IndexAndContent choice in choices) {
			if (!(choice.once && choice.Picked())) {
				available.Add(choice);
			}
		}
		return available;
	}

	// The entry is matched by target and text, as the shown list may hold other objects.
	public static void SetChoiceAsPicked(this List<IndexAndContent> choices, IndexAndContent picked) {
		foreach (IndexAndContent choice in choices) {
			if (choice == picked || (choice.index == picked.index && choice.content == picked.content)) {
				choice.SetAsPicked();
				return;
			}
		}
	}
}

public static class VariableExtensions {
	// name -> value text
	public static Dictionary<string, string> IgnoreTypes(this Dictionary<string, ValueAndType> variables) {
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (KeyValuePair<string, ValueAndType> pair in variables) {
			values.Add(pair.Key, pair.Value.value);
		}
		return values;
	}
}
