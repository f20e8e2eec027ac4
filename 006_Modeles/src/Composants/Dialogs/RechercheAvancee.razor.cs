using Humanizer;
using Microsoft.AspNetCore.Components;
using Module.Core.Modeles;
using Module.Helios.Composants.Dialogs;
using Module.Helios.Helpers;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Composants.RechercheAvancee;
using Partage.Helpers;
using Partage.Helpers.Modeles;

namespace Module.Helios.Composants.Dialogs;

public partial class RechercheAvancee : RechercheAvanceeBase<Module.Helios.Modeles.Recherche>
{
	private IEnumerable<int> SelectedEtats
	{
		get => ModuleRecherche.Etats?.ToHashSet() ?? [];
		set => ModuleRecherche.Etats = value?.ToList();
	}

	private static Dictionary<int, string> nomUtilisateurDictionnary = [];
	private List<string> naturesMetiers { get; set; } = [];

	[Inject] private Avatar Avatar { get; set; }
	
	private List<IdLibelle> optionsEtats = [];

	public Module.Helios.Modeles.Recherche? ModuleRecherche
	{
		get => Recherche as Module.Helios.Modeles.Recherche;
		set
		{
			Recherche = value;
			Actualiser();
		}
	}

	protected override void OnInitialized()
	{
		base.OnInitialized();
		optionsEtats = new List<IdLibelle>
		{
			EtatMessages.ObtenirIdLibelle(EtatMessage.Recu, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.Traite, ProfilSelectionne?.Etat == 1),
			EtatMessages.ObtenirIdLibelle(EtatMessage.Envoye, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.AccuseReceptionRecu, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.AccuseReceptionRetire, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.AnomalieRecu, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.AnomalieRetire, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.Annule, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.Erreur, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.ErreurRetire, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnvoiEnCours, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnAttenteDeSignature, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.Refuse, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnAttenteEnvoi, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnPreparation, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnCoursDeCreation, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.EnCoursEnregistrement, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.NackPesV2, false),
			EtatMessages.ObtenirIdLibelle(EtatMessage.AckPesV2, false),
		};
	}

	public override Task OnChangeProfil(ProfilRecherche profil)
	{
		if (profil.Recherche == null) profil.Recherche = new Module.Helios.Modeles.Recherche();

		Module.Helios.Modeles.Recherche recherche = ConvertirRecherche(profil.Recherche);
		SelectedEtats = recherche.Etats ?? [];
		naturesMetiers = recherche.NaturesMetiers ?? [];
		Recherche = recherche.Clone();
		if (Recherche != null && Recherche.IdProfil == 0) Recherche!.IdProfil = profil.Identifiant;
		StateHasChanged();

		return base.OnChangeProfil(profil);
	}

	private void OnChangeNature(IEnumerable<string> natures)
	{
		naturesMetiers = natures.ToList();
		ModuleRecherche.NaturesMetiers = naturesMetiers;
	}

	private async Task SelectionRedacteurs()
	{
		ModuleRecherche.Redacteurs = await SelectionUtilisateurs(ModuleRecherche.Redacteurs);
		StateHasChanged();
	}

	private async Task<List<int>> SelectionUtilisateurs(List<int> idsUtilisateurs)
	{
		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.ExtraLarge,
			FullWidth = true
		};

		var parameters = new DialogParameters<DialogListeUtilisateurs>
		{
			{ x => x.SelectionMultiple, true },
			{ x => x.UtilisateursExclus, idsUtilisateurs }
		};

		if (Ui.IsSmallerThanMd())
		{
			options.MaxWidth = MaxWidth.Small;
			options.FullScreen = true;
		}
			
		var dialog = await DialogService.Show<DialogListeUtilisateurs>(PartageResources.Redacteurs, parameters, options).Result;
		
		if (dialog.Canceled) return idsUtilisateurs;
		
		if (dialog.Data is HashSet<Utilisateur> utilisateurs == false) return new List<int>();
		
		foreach (Utilisateur utilisateur in utilisateurs)
		{
			if (nomUtilisateurDictionnary.ContainsKey(utilisateur.Identifiant) == false)
			{
				nomUtilisateurDictionnary.Add(utilisateur.Identifiant, utilisateur.Prenom + " " + utilisateur.Nom);
			}
		}
		return utilisateurs.Select(u => u.Identifiant).ToList();
	}

	private string ObtenirNomUtilisateur(int idUtilisateur)
		=> nomUtilisateurDictionnary.ContainsKey(idUtilisateur)
			? nomUtilisateurDictionnary[idUtilisateur]
			: string.Empty;

	private void OnChangeEtats(IEnumerable<IdLibelle> etats)
	{
		if (ModuleRecherche.Etats == null) ModuleRecherche.Etats = [];
		ModuleRecherche.Etats.Clear();
		SelectedEtats = etats.Select(e => e.Identifiant).ToList();
		foreach (int t in etats.Select(t => t.Identifiant))
		{
			ModuleRecherche.Etats.Add(t);
		}
	}

	protected List<IdLibelle> IdLibelles(List<int> etats)
	{
		List<IdLibelle> idLibelles = new List<IdLibelle>();

		if (etats == null)
		{
			return idLibelles;
		}

		foreach (int etat in etats)
		{
			IdLibelle? idLibelle = EtatMessages.ObtenirIdLibelle((EtatMessage)etat, false);
            if (idLibelle != null)
			    idLibelles.Add(idLibelle);
		}

		return idLibelles;
	}

	protected override void OnAfterRender(bool firstRender)
	{
		if (firstRender)
		{
			SelectedEtats = ModuleRecherche.Etats!;
			if (ModuleRecherche.NaturesMetiers != null)
				naturesMetiers = ModuleRecherche.NaturesMetiers;
			StateHasChanged();
		}

		base.OnAfterRender(firstRender);
	}

	public void Actualiser()
	{
		StateHasChanged();
	}

	protected override bool IsEqualsRecherche(dynamic dynProfilRecherche, IRecherche recherche)
	{
		return ((Module.Helios.Modeles.Recherche)ConvertirRecherche(dynProfilRecherche)).Equals(recherche);
	}

    protected override IRecherche ConvertirRecherche(dynamic recherche)
    {
		return recherche is not Module.Helios.Modeles.Recherche hRecherche
			? JsonUtils.Deserialize<Module.Helios.Modeles.Recherche>(recherche.ToString())
			: hRecherche;
    }

	[Inject] private ResourcesHelper ResourcesHelper { get; set; }
}
