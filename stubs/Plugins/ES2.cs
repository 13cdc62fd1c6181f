// Stand-in for Easy Save 2 (ES2): Save writes the value as text to a file named after its identifier under Application.persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
    public static void Save<T>(T data, string identifier)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, identifier + ".es2"), Convert.ToString(data, CultureInfo.InvariantCulture));
    }
}
