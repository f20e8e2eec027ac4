// Fonctions JavaScript appelées par le code partagé du portail.
window.partage = {
    dimensions: () => [window.innerWidth, window.innerHeight],
    agent: () => navigator.userAgent,
    dimensionsFenetre: () => ({ width: window.innerWidth, height: window.innerHeight }),
    pourcentageElement: (classe) => {
        const element = document.getElementsByClassName(classe)[0];
        return element ? element.getBoundingClientRect().height * 100 / window.innerHeight : 0;
    },
    hauteurCss: (variable, identifiant) => {
        const element = identifiant ? document.getElementById(identifiant) : null;
        const haut = element ? element.getBoundingClientRect().top : 0;
        document.documentElement.style.setProperty(variable, (window.innerHeight - haut - 150) + 'px');
    },
    hauteurCssSans: (variable, classes) => {
        const prise = classes.reduce((total, classe) => total + (document.getElementsByClassName(classe)[0]?.getBoundingClientRect().height ?? 0), 0);
        document.documentElement.style.setProperty(variable, (window.innerHeight - prise - 64) + 'px');
    }
};

// Enregistre un fichier reçu de .NET (octets) sous le nom donné.
// Avec une cible (« _blank »), le fichier s'ouvre dans un nouvel onglet au lieu d'être enregistré.
window.telechargerFichier = (nomFichier, typeContenu, contenu, cible) => {
    if (cible) { window.ouvrirFichier(typeContenu, contenu); return; }
    const url = URL.createObjectURL(new Blob([contenu], { type: typeContenu }));
    const lien = document.createElement('a');
    lien.href = url;
    lien.download = nomFichier;
    document.body.appendChild(lien);
    lien.click();
    lien.remove();
    URL.revokeObjectURL(url);
};

// Fonctions de page appelées par les modules (accessibilité, fichiers, presse-papiers, iframes des pages V4).
window.setDialogAriaLabel = (id, libelle) => document.getElementById(id)?.setAttribute('aria-label', libelle);
window.setAccessibilityTableau = (id, libelle) => {
    const tableau = document.getElementById(id)?.querySelector('table');
    if (tableau) { tableau.setAttribute('role', 'table'); tableau.setAttribute('aria-label', libelle); }
};
window.setAccessibilityTabs = () => document.querySelectorAll('.mud-tab').forEach(o => o.setAttribute('role', 'tab'));
window.setAccessibilityRole = () => document.querySelectorAll('.mud-list').forEach(l => l.setAttribute('role', 'list'));
window.setCheckboxRole = () => document.querySelectorAll('.mud-checkbox input').forEach(c => c.setAttribute('role', 'checkbox'));
window.setRadioRole = () => document.querySelectorAll('.mud-radio input').forEach(r => r.setAttribute('role', 'radio'));
window.setNumericFieldAriaLabel = () => document.querySelectorAll('.mud-input-numeric input').forEach(n => n.setAttribute('aria-label', n.closest('.mud-input-control')?.querySelector('label')?.textContent ?? ''));
window.setAutocomplete = () => document.querySelectorAll('input').forEach(i => i.setAttribute('autocomplete', 'off'));
window.hideTooltips = () => document.querySelectorAll('.mud-tooltip').forEach(t => t.classList.remove('mud-tooltip-visible'));
window.clickOnElementById = (id) => document.getElementById(id)?.click();
window.scrollTopListe = (classe) => document.querySelectorAll('.' + classe).forEach(e => e.scrollTop = 0);
window.getClipBoardValue = () => navigator.clipboard.readText();
window.afficherDocumentDansNouvelOnglet = (url) => window.open(url, '_blank');
window.openPdfByByteArray = (contenu) => window.open(URL.createObjectURL(new Blob([contenu], { type: 'application/pdf' })), '_blank');
window.ouvrirFichier = (typeContenu, contenu) => window.open(URL.createObjectURL(new Blob([contenu], { type: typeContenu })), '_blank');
// Demande à la page V4 affichée en iframe d'enregistrer le formulaire ; rend la main à sa réponse (ou après 3 s).
window.sauvegarderIframeFomulaire = (idUtilisateur, idMessage) => new Promise(fin => {
    const reponse = e => { if (e.data?.action === 'formulaireEnregistre') { window.removeEventListener('message', reponse); fin(); } };
    window.addEventListener('message', reponse);
    document.querySelectorAll('iframe').forEach(f => f.contentWindow?.postMessage({ action: 'enregistrerFormulaire', idUtilisateur, idMessage }, '*'));
    setTimeout(() => { window.removeEventListener('message', reponse); fin(); }, 3000);
});
window.sauvegarderIframeFomulaireEdition = window.sauvegarderIframeFomulaire;

// Outil de signature de macOS (remplaçant) : absent de ce poste, la signature locale passe par l'agent (websocket).
window.EstMacOsEtOutilSignatureMacOsInstalle = () => false;
