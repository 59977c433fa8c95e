using UnityEngine;

/// <summary>
/// The table that holds a friend group's rows (FriendGroup adds them at run time).
/// </summary>
public class UITablePositioned : UITable {
}
