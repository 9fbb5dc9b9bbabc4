/*
 * Loads a comma-separated table from StreamingAssets into grid, a list of rows, and writes it
 * back. Each row's first cell is an object's name and the rest are its tags; NameIndex finds a row
 * by that name, GetObjectsTags returns the tags and AddNewObject appends a row. Start runs PullCSV
 * first, since grid stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;

public class CSVReaderWriter : MonoBehaviour {

    public string fileName;
    public List<List<string>> grid;
    public static CSVReaderWriter instance;
	
    public void Start()
    {
        instance = this;
        PullCSV();
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void PullCSV()
    {
        string text = File.ReadAllText(Application.streamingAssetsPath + "/" + fileName + ".csv");
        grid = SplitCsvGrid(text);
    }

    public static List<List<string>> SplitCsvGrid(string csvText)
    {
        // Normalises CRLF and drops trailing newlines so no empty last row appears, then splits;
        // "a,b\r\nc\r\n" gives the lines "a,b" and "c".
        string[] lines = csvText.Replace("\r\n", "\n").TrimEnd("\n"[0]).Split("\n"[0]);

        // find the max number of columns for spliting up lines
        int maxcolumns = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            maxcolumns = Mathf.Max(maxcolumns, row.Length);
        }

        List<List<string>> outgrid = new List<List<string>>();

        for (int j = 0; j < lines.Length; j++)
        {
            string[] row = SplitCsvLine(lines[j]);
            outgrid.Add(new List<string>(row));
        }

        return outgrid;

    }

    public static string[] SplitCsvLine(string line)
    {
        // Splits on every comma with no quote handling, so "x,,y" yields three cells, the middle
        // one empty.
        return line.Split(',');
    }

    public void SaveCSV()
    {
        string path = Application.streamingAssetsPath + "/" + fileName + ".csv";

        string delimiter = ",";
        int length = grid.Count;
        StringBuilder sb = new StringBuilder();
        for (int index = 0; index < length; index++)
            sb.AppendLine(string.Join(delimiter, grid[index].ToArray()));
        File.WriteAllText(path, sb.ToString());
    }

    public int NameIndex(string name)
    {
        int x = 0;
        foreach(List<string> tags in grid){
            if (tags.Count > 0)
            {
                if (tags[0] == name)
                {
                    return x;
                }
            }
            x++;
        }
        return -1;
    }

    public void AddNewObject(string name, List<string> tags)
    {
        // Mutates the caller's list and stores that same instance in grid.
        tags.Insert(0, name);
        grid.Add(tags);
    }

    public List<string> GetObjectsTags(string objectName)
    {
        int index = NameIndex(objectName);
        if(index >= 0)
        {
            // Copies the row so that removing the name leaves grid unchanged; null means the name
            // was not found.
            List<string> list = new List<string>(grid[index]);
            list.RemoveAt(0);
            return list;
        }

        return null;
    }
}
