using Bunit;
using Module.Template.Composants.Pages;

namespace Intranet.Tests;

/// <summary>
/// Module.Template : listes de dossiers par état, recherche, sélection, visualisation, action A et tableau de bord.
/// </summary>
public class TemplateTests : Environnement
{
    [Fact]
    public void ListeEtatA_AfficheLesDossiersEnTableau()
    {
        var page = Ouvrir<ExempleEtatA>();
        page.WaitForAssertion(() => Assert.Equal(50, page.FindAll("tr.e-row").Count));
    }
}
