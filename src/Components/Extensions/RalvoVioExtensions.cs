using Microsoft.Extensions.DependencyInjection;

namespace RalvoVio.Components.Extensions;

/// <summary>
/// The services are scoped, so each Blazor circuit or user session gets its own instances. Repeated
/// calls add duplicate registrations, and resolving a service then returns the last one.
/// </summary>
public static class RalvoVioExtensions
{
    /// <summary>
    /// Registers all RalvoVio services required for toast notifications, modals, and theming.
    /// Call this once in your application's dependency injection configuration.
    /// </summary>
    public static IServiceCollection AddRalvoVioComponents(this IServiceCollection services)
    {
        if (services == null)
        {
            throw new ArgumentNullException(nameof(services));
        }

        // Toast notification service
        services.AddScoped<ToastService>();

        // Modal dialog service
        services.AddScoped<DialogService>();

        // Theme management service
        services.AddScoped<ThemeService>();

        return services;
    }
}
