/// <summary>
/// Each value is the line number (from 1) of its string in Resources/Strings; None is no line.
/// </summary>
public enum LocIDs
{
    None = 0,

    Confirm_Ok = 10,
    Failed = 11,
    Purchase_Failed = 12,
    Unavailable = 13,
    Free = 14,
    DaysLeft = 15,
    HrsLeft = 16,
    MinsLeft = 17,
    SecsLeft = 18,

    FreePen_Notification = 20,
    Share_Message = 21,
    Free_Coins = 22,
    Level_Range = 23,

    Season_Number = 30,
    Season_1_Title = 31,
    Season_2_Title = 32,
    Season_3_Title = 33,

    Grey_Pencil = 100,
    Red_Pencil = 101,
    Orange_Pencil = 102,
    Yellow_Pencil = 103,
    Green_Pencil = 104,
    Blue_Pencil = 105,
    Purple_Pencil = 106,
    Pink_Pencil = 107,
    Rainbow_Pencil = 108,
    Gold_Pencil = 109,

    Level_Number = 137
}
