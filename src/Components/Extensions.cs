using RalvoVio.Components;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace RalvoVio.Components
{
    /// <summary>
    /// Extension methods for IServiceCollection
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Adds all RalvoVio components and services to the dependency injection container
        /// </summary>
        /// <param name="services">The service collection</param>
        /// <returns>The service collection for chaining</returns>
        public static IServiceCollection AddRalvoVioComponents(this IServiceCollection services)
        {
            // The explicit check makes a null collection fail here rather than at the first
            // registration.
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            // Register services
            services.AddScoped<ToastService>();
            // Scoped means one instance per circuit in interactive Blazor Server and one per
            // request in prerendering, so toasts and dialogs never leak between users.
            services.AddScoped<DialogService>();
            services.AddScoped<ThemeService>();

            // Returning the same collection lets callers chain further registrations.
            return services;
        }
    }
}
