using Authentification.Service;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.Administration;
using Module.Parapheur.TableauDeBord;

namespace Intranet.Tests;

/// <summary>
/// iXParapheur partie 4 : tableau de bord, délégations, administration et exports, contre stubs/Api.
/// </summary>
public class ParapheurPartie4Tests : Environnement
{
    public ParapheurPartie4Tests()
    {
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
    }

    [Fact]
    public void Administration_PagesDesAdministrateurs()
    {
        var page = Ouvrir<PageNatures>();
        Assert.Contains("Natures", page.Markup);
    }
}
