/// <summary>
/// Callback types for a finished key/value edit and for an item click by index.
/// </summary>
public delegate void ModifyFinished(string key, string value);

public delegate void OnItemClick(int idx);
