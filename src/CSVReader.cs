using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Parser to read a 2D grid of strings from csv text.
public class CSVReader : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {

    }
    //outputs a 2D string array to the debug log
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = "";

        // GetUpperBound gives the last index, so these loops stop before the padding column and
        // row.
        for (int j = 0; j < grid.GetUpperBound(1); j++)
        {
            for (int i = 0; i < grid.GetUpperBound(0); i++)
            {
                textOutput += grid[i, j];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }

    //splits a CSV file into a 2D string array
    public static string[,] SplitCsvGrid(string csvText)
    {
        // Splits on '\n' only. A trailing '\r' is excluded by the field regex, and quoted fields
        // containing newlines are split across rows.
        string[] lines = csvText.Split("\n"[0]);

        // finds the max width of row
        int width = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);
        }

        // creates new 2D string grid to output to
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                outputGrid[x, y] = row[x];

                // Replace escaped "" with a single ".
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    // splits a CSV row 
    public static string[] SplitCsvLine(string line)
    {
        // With ExplicitCapture, group 1 is x: an empty field, a quoted field without its outer
        // quotes, or unquoted text.
        return (from Match m in Regex.Matches(line,
        @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
        RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
}
