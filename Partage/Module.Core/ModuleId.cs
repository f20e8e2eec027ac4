namespace Module.Core;

/// <summary>
/// Identifiants des modules du portail, tels que chaque module les déclare (IModule.Identifiant).
/// </summary>
public enum ModuleId
{
    iXActes = 1,
}
