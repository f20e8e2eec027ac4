namespace Module.Core;

/// <summary>
/// Modules chargés par l'application.
/// </summary>
public static class Cache
{
    public static List<IModule> Modules { get; } = new();

    public static IModule ObtenirModule(int identifiant) => Modules.FirstOrDefault(m => m.Identifiant == identifiant);
}
