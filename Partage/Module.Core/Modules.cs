namespace Module.Core;

/// <summary>
/// Modules du portail nommés par leur identifiant (IModule.Identifiant).
/// </summary>
public static class Modules
{
    public enum Module
    {
        Helios = 11,
    }
}
