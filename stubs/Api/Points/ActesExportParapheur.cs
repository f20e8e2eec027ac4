namespace Api.Points;

/// <summary>
/// iXParapheur : un dossier du parapheur exporté vers iXActes y devient un acte à préparer
/// (appelé par le point ExportParapheurActe/Exporter du bouchon d'iXParapheur).
/// </summary>
public static partial class Actes
{
    /// <summary>
    /// Crée dans le magasin d'iXActes un acte à préparer reprenant le libellé du dossier, sa nature (par son libellé,
    /// sinon la première nature d'iXActes) et son rédacteur ; rend l'identifiant de l'acte.
    /// </summary>
    public static int AjouterDepuisParapheur(int idDossier, string libelle, string nature, long redacteur)
    {
        lock (verrou)
        {
            var natures = semis["natures"]!.AsArray();
            var natureActe = natures.FirstOrDefault(n => !string.IsNullOrEmpty(nature)
                && n!["libelle"]!.GetValue<string>().StartsWith(nature, StringComparison.OrdinalIgnoreCase)) ?? natures[0];
            var acte = new ActeSeme
            {
                Identifiant = actes.Max(a => a.Identifiant) + 1,
                Numero = $"PARA{idDossier}",
                Etat = 15,
                NatureCode = natureActe!["code"]!.GetValue<string>(),
                Matiere = string.Empty,
                Objet = libelle,
                DateDecision = DateTime.Today,
                DateCreation = DateTime.Now,
                Redacteur = redacteur
            };
            actes.Add(acte);
            return acte.Identifiant;
        }
    }
}
