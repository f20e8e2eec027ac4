using Microsoft.JSInterop;

namespace Module.Sae
{

    /// <summary>Interop JavaScript du module SAE.</summary>
    public class SaeJsInterop : IAsyncDisposable
    {
        /// <summary>Constructeur.</summary>
        public SaeJsInterop(IJSRuntime jsRuntime)
        {
            // Lazy defers the import until the first Prompt call, so the script loads once and
            // later calls share the same task.
            moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
                "import", "./_content/Module.Sae/saeJsInterop.js").AsTask());
        }

        /// <summary>Affiche une invite et retourne la saisie de l'utilisateur.</summary>
        public async ValueTask<string> Prompt(string message)
        {
            var module = await moduleTask.Value;
            return await module.InvokeAsync<string>("showPrompt", message);
        }

        // Charge le script JS.
        private readonly Lazy<Task<IJSObjectReference>> moduleTask;

        /// <summary>Libère le module JS s'il a été chargé.</summary>
        public async ValueTask DisposeAsync()
        {
            // Without this check, disposing would trigger an import that Prompt never needed, just
            // to release it.
            if(moduleTask.IsValueCreated)
            {
                var module = await moduleTask.Value;
                await module.DisposeAsync();
            }
        }
    }
}
