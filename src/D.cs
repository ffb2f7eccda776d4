using System.Linq;
using UnityEngine;

/// <summary>
/// Debug logger: writes its arguments on one line, separated by spaces.
/// </summary>
public static class D
{
    public static void Log(params object[] args)
    {
        Debug.Log(string.Join(" ", args.Select(x => x?.ToString() ?? "null")));
    }
}
