// iXFormulaire : fonctions appelées par le module (IJSRuntime).
// Les pages V4 des formulaires (iframes) sont servies par l'API ; elles exposent valeursFormulaire, champsObligatoiresValides, idModele et tokenSaisie.
(() => {
    const fenetre = (idIframe) => document.getElementById(idIframe)?.contentWindow;

    // Attend que l'iframe, si elle est déjà dans la page, ait fini de charger son formulaire (10 s au plus).
    window.attendreIframe = (idIframe) => new Promise(resolve => {
        const debut = Date.now();
        const attendre = () => !document.getElementById(idIframe) || fenetre(idIframe)?.valeursFormulaire || Date.now() - debut > 10000
            ? resolve(true) : setTimeout(attendre, 100);
        attendre();
    });

    window.obtenirValeursFormulaire = (idIframe) => JSON.stringify(fenetre(idIframe)?.valeursFormulaire?.() ?? {});

    window.verifierChampsObligatoiresValides = (idIframe) => fenetre(idIframe)?.champsObligatoiresValides?.() ?? false;

    // Enregistre la saisie de l'iframe : rend son identifiant, ou le texte de l'erreur.
    window.creerFormulaire = async (idIframe, libelle, id, idReferent) => {
        const f = fenetre(idIframe);
        if (!f?.valeursFormulaire) return "Le formulaire n'est pas chargé.";
        const reponse = await fetch(new URL('api/formulaire/v4/saisie', document.baseURI.replace(location.origin, new URL(f.location.href).origin)), {
            method: 'POST', headers: { 'Content-Type': 'application/json' },
            body: JSON.stringify({ identifiant: id, identifiantSpecifique: libelle, identifiantFormulaire: f.idModele(), identifiantReferent: idReferent, valeurs: JSON.stringify(f.valeursFormulaire()) })
        });
        if (!reponse.ok) return "Erreur lors de l'enregistrement du formulaire.";
        const retour = await reponse.json();
        return retour.error ? retour.message : retour.payload;
    };

    // Adresse locale (blob) d'un fichier reçu de .NET.
    window.fichierEnUrlLocal = (nomFichier, typeContenu, contenu) => URL.createObjectURL(new Blob([contenu], { type: typeContenu }));

    window.getCssValue = (variable) => getComputedStyle(document.documentElement).getPropertyValue(variable).trim();

    window.writeToClipboard = (texte) => navigator.clipboard?.writeText(texte);

    // Concepteur de formulaire form.io (formiojs) : ses composants sont relus en JSON à l'enregistrement du modèle.
    // Bibliothèques que form.io charge à la demande (calendrier...) : servies avec lui, pas par son CDN.
    Formio.cdn.setBaseUrl('_content/Module.Formulaire/lib/formio');
    Formio.cdn.setVersion('flatpickr-formio', '');
    let concepteur = null, composantsInitiaux = '[]';
    window.afficherFormioBuilder = (json) => {
        const zone = document.getElementById('builder');
        if (!zone) return;
        composantsInitiaux = json || '[]';
        return Formio.builder(zone, { display: 'form', components: JSON.parse(composantsInitiaux) }, { noDefaultSubmitButton: true })
            .then(b => concepteur = b);
    };
    window.getBuilderComponents = () => concepteur ? JSON.stringify(concepteur.schema.components) : composantsInitiaux;
    window.destroyBuilder = () => {
        concepteur?.destroy();
        concepteur = null;
        composantsInitiaux = '[]';
        const zone = document.getElementById('builder');
        if (zone) zone.innerHTML = '';
    };

    // Feuille de style personnalisée (onglet Publication).
    window.updatePublicationCss = (css) => { const e = document.getElementById('publication-css'); if (e) e.value = css ?? ''; };
    window.getValuePublicationCss = () => document.getElementById('editing')?.value ?? '';
    window.setCustomCssSize = () => { };
    window.sync_scroll = () => { };
    window.check_tab = (e) => { };
    window.Prism ??= { highlightAll: () => { } };
})();
