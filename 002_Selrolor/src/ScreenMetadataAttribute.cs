using System;

/// <summary>
/// The screen's identifier in the menus.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ScreenMetadataAttribute : Attribute
{
	public int Id { get; private set; }

	public ScreenMetadataAttribute(int id)
	{
		Id = id;
	}
}
