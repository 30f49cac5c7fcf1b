using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

/// <summary>
/// Layout shell that ties the theme service to a page. Supply a main content
/// area, optional sidebar/navbar/footer. Shows the sidebar on md+ screens and
/// uses a hamburger button in the navbar on mobile to open it as a drawer.
/// </summary>
public partial class ThemedLayout : Microsoft.AspNetCore.Components.ComponentBase
{
    // Sidebar open state — used for mobile drawer and desktop collapse
    private bool _sidebarOpen;
    /// <summary>
    /// Both flags are two-way bound to the Sidebar, so it can change them as well as this toggle.
    /// </summary>
    private bool _sidebarCollapsed;

    [Parameter]
    public RenderFragment? MainContent { get; set; }

    // Sidebar header/footer slots — wired into the Sidebar component
    [Parameter]
    public RenderFragment? SidebarContent { get; set; }

    [Parameter]
    public RenderFragment? SidebarHeader { get; set; }

    [Parameter]
    public RenderFragment? SidebarFooter { get; set; }

    [Parameter]
    public RenderFragment? NavbarStartContent { get; set; }

    [Parameter]
    public RenderFragment? NavbarCenterContent { get; set; }

    [Parameter]
    public RenderFragment? NavbarEndContent { get; set; }

    [Parameter]
    public RenderFragment? FooterContent { get; set; }

    [Parameter]
    public ComponentShadow ShadowSideBar { get; set; }

    [Parameter]
    public ComponentShadow ShadowNavbar { get; set; }

    [Parameter]
    public ToastPosition PositionToast { get; set; }

    [Parameter]
    public ComponentSize SizeSideBar { get; set; } = ComponentSize.Md;

    [Parameter]
    public ComponentSize SizeNavbar { get; set; } = ComponentSize.Md;

    [Parameter]
    public bool UseDefaultTheme { get; set; } = true;

    // ── computed layout state ───────────────────────────────────────────────

    private bool HasSidebar => SidebarContent is not null || SidebarHeader is not null;
    /// <summary>
    /// Forced on whenever a sidebar exists, because the navbar hosts the mobile button that opens
    /// it.
    /// </summary>
    private bool HasNavbar =>
        NavbarStartContent is not null ||
        NavbarCenterContent is not null ||
        NavbarEndContent is not null ||
        HasSidebar;

    /// <summary>
    /// The md margin mirrors the sidebar width: 56 when expanded, 16 when collapsed, none without a
    /// sidebar, so content never sits under it.
    /// </summary>
    private string ContentAreaClasses => (HasSidebar, _sidebarCollapsed) switch
    {
        (true, false) => "flex flex-col min-h-screen md:ml-56 transition-[margin] duration-300 ease-in-out",
        (true, true) => "flex flex-col min-h-screen md:ml-16 transition-[margin] duration-300 ease-in-out",
        _ => "flex flex-col min-h-screen",
    };

    /// <summary>
    /// Flips only the drawer state; the button rendering this is md:hidden, so it fires only on
    /// mobile.
    /// </summary>
    private void ToggleMobileSidebar() => _sidebarOpen = !_sidebarOpen;
}
