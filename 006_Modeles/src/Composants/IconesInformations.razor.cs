/*
 * Renders status icons for one Dossier, which must be set before rendering because every check
 * reads it. An attachments icon appears when NombreAnnexes is above zero. An error tooltip icon
 * appears when Etat, cast to EtatMessage, is in etatMessagesErreur. A withdrawn-acknowledgement
 * tooltip icon appears when Etat is 6, and the three checks are independent.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Module.Helios.Composants
{
	public class IconesInformations : ComponentBase
	{
		[Parameter]
		public Dossier Dossier { get; set; }

		[Inject]
		private ResourcesHelper ResourcesHelper { get; set; }

		/// <summary>
		/// Error states that trigger the tooltip icon; BuildRenderTree casts Etat to EtatMessage
		/// before this lookup.
		/// </summary>
		private List<EtatMessage> etatMessagesErreur = new()
		{
			EtatMessage.Refuse,
			EtatMessage.Erreur,
			EtatMessage.ErreurRetire
		};

		public string ObtenirErreurText()
		{
			// A null Commentaire concatenates as empty, leaving the label followed by " : ".
			return EtatMessages.ObtenirLibelle(Dossier) + " : " + Dossier.Commentaire;
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (Dossier.NombreAnnexes.HasValue && Dossier.NombreAnnexes.Value > 0)
			{
				// Sequence numbers 0 to 12 stay fixed and distinct so Blazor can diff renders; new
				// frames need new numbers.
				builder.OpenComponent<IconePiecesJointes>(0);
				builder.AddComponentParameter(1, "NombrePiecesJointes", Dossier.NombreAnnexes.Value);
				builder.CloseComponent();
			}

			if (etatMessagesErreur.Contains((EtatMessage)Dossier.Etat))
			{
				builder.OpenComponent<MudTooltip>(2);
				builder.AddComponentParameter(3, "Text", ObtenirErreurText());
				builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
				{
					contenu.OpenComponent<MudIcon>(5);
					contenu.AddComponentParameter(6, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>");
					contenu.CloseComponent();
				}));
				builder.CloseComponent();
			}

			if (Dossier.Etat == 6)
			{
				builder.OpenComponent<MudTooltip>(7);
				builder.AddComponentParameter(8, "Text", Resources.AccuseReceptionRetire);
				builder.AddAttribute(9, "ChildContent", (RenderFragment)(contenu =>
				{
					contenu.OpenComponent<MudIcon>(10);
					contenu.AddComponentParameter(11, "id", "icone-info-accuse-reception-retire");
					contenu.AddComponentParameter(12, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><g><path d=\"M3,8.41l9,9l7-7V15h2V7h-8v2h4.59L12,14.59L4.41,7L3,8.41z\"/></g></g></g>");
					contenu.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}
	}
}
