/// <summary>A rider of another team.</summary>
public class CyclistNPC : Cyclist
{
}
