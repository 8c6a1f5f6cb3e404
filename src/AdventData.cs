/*
 * Holds one parsed advent row: day and game numbers, a main icon path, and comma-separated reward
 * icons and reward strings split into arrays.
 */
using System;
using UnityEngine;

public class AdventData
{
    private enum CSVCols
    {
        Day,
        Game,
        IconMain,
        IconRewards,
        Rewards
    }

    public int day;
    public int game;
    public string iconMain = string.Empty;
    public string[] iconsRewards;
    public string[] rewards;

    public AdventData(string[] _data)
    {
        // Columns are read by enum order, and a non-numeric day or game throws FormatException.
        day  = Int32.Parse(_data[(int)CSVCols.Day]);
        game = Int32.Parse( _data[(int)CSVCols.Game]);
        iconMain = _data[(int)CSVCols.IconMain];
        iconsRewards = (_data[(int)CSVCols.IconRewards]).Split(',');
        rewards = _data[(int)CSVCols.Rewards].Split(',');
    }
}
