/*
 * A serializable record that holds an ID, a title key, a text key and an icon string.
 */
using System;

[Serializable]
public struct Description
{
    public string ID;

    public string TitleKey;

    public string TextKey;

    public string Icon;
}
