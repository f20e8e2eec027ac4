namespace Partage.Helpers.Services;

/// <summary>
/// Service du navigateur de la session en cours, injecté par les composants.
/// </summary>
public class BrowserService
{
}
