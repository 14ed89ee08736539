using UnityEngine;

/// <summary>
/// Has no members; it holds no state.
/// </summary>
public class UserControlData
{   
}
