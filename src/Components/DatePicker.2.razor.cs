/*
 * Implements a nullable date (and optionally date-and-time) picker with a free-text input and a
 * popup calendar that drills between day, month and year views. Typed text lives in _inputText and
 * only reaches Value when TryParseInput runs, on Enter, Tab, blur with the popup closed, or a
 * backdrop click. Calendar picks, the Today and Clear buttons and time confirmation also funnel
 * through SetValue. SetValue stores the value and calls SyncFromValue, which rebuilds the input
 * text, displayed month and hour/minute fields from it. MinDate and MaxDate are enforced both by
 * disabling out-of-range days and by clamping every value before it is stored.
 */
using System.Globalization;
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

public partial class DatePicker_2 : InputComponentBase<DateTime?>
{
    // ── Parameters ──

    [Parameter]
    public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

    /// <summary>
    /// When set, this pattern replaces the culture-derived one for both display and the exact-match
    /// parse in TryParseInput.
    /// </summary>
    [Parameter]
    public string? Format { get; set; }

    /// <summary>
    /// Adds the culture's short time pattern to the display format and keeps the popup open after a
    /// day pick so hour and minute can be adjusted and confirmed.
    /// </summary>
    [Parameter]
    public bool ShowTime { get; set; }

    [Parameter]
    public bool ShowClearButton { get; set; } = true;

    [Parameter]
    public bool ShowTodayButton { get; set; } = true;

    /// <summary>
    /// Inclusive lower bound: IsDayDisabled compares only the date part, while ClampToRange
    /// compares the full value, so a day equal to MinDate stays clickable but its time is raised to
    /// MinDate's time.
    /// </summary>
    [Parameter]
    public DateTime? MinDate { get; set; }

    /// <summary>
    /// Inclusive upper bound, applied the same way as MinDate: date part for disabling days, full
    /// value for clamping.
    /// </summary>
    [Parameter]
    public DateTime? MaxDate { get; set; }

    [Parameter]
    public ComponentShadow Shadow { get; set; } = ComponentShadow.None;

    [Parameter]
    public string? Placeholder { get; set; }

    [Parameter]
    public string? HelperText { get; set; }

    [Parameter]
    public bool Required { get; set; }

    /// <summary>
    /// Only changes the input styling in InputStateClass; the handlers here do not check it, unlike
    /// Disabled.
    /// </summary>
    [Parameter]
    public bool Readonly { get; set; }

    // ── Base overrides ──

    protected override string CssPrefix => "dp";
    protected override string IdPrefix => "bw-dp";

    // ── State ──

    private string _inputText = string.Empty;
    /// <summary>
    /// Whether the popup is shown; while true, HandleInputBlur skips parsing so a click inside the
    /// popup does not commit half-typed text.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// Current popup view; every open and close resets it to Days.
    /// </summary>
    private CalendarView _view = CalendarView.Days;
    /// <summary>
    /// Always the first day of a month, so AddMonths and AddYears in navigation never hit a
    /// short-month day overflow.
    /// </summary>
    private DateTime _displayMonth;
    /// <summary>
    /// First year of the 12-year page in the Years view, kept at a multiple of 12; for 2025, 2025 %
    /// 12 = 9 gives 2016, showing 2016 to 2027.
    /// </summary>
    private int _yearRangeStart;
    /// <summary>
    /// Staged hour from the time inputs; it only reaches Value through SelectDay or
    /// ConfirmTimeSelection.
    /// </summary>
    private int _hour;
    private int _minute;
    /// <summary>
    /// Target of FocusAsync after Clear, so focus returns to the text box.
    /// </summary>
    private ElementReference _inputElement;

    // ── Lifecycle ──

    /// <inheritdoc />
    protected override void OnComponentInitialized() => SyncFromValue();

    /// <inheritdoc />
    protected override void OnComponentParametersSet() => SyncFromValue();

    /// <summary>Gets the effective display format string.</summary>
    private string DisplayFormat =>
        Format ?? (ShowTime
            ? $"{Culture.DateTimeFormat.ShortDatePattern} {Culture.DateTimeFormat.ShortTimePattern}"
            : Culture.DateTimeFormat.ShortDatePattern);

    /// <summary>Gets the effective placeholder text.</summary>
    private string EffectivePlaceholder => Placeholder ?? DisplayFormat;

    /// <summary>
    /// True when there is validation output or non-blank helper text, so the markup knows whether
    /// to render a description area.
    /// </summary>
    private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText);

    // ── Value synchronization ──

    private void SyncFromValue()
    {
        // With a value, the text is formatted with the same DisplayFormat and Culture that
        // TryParseExact later uses, so an untouched text round-trips exactly.
        if (Value is not null)
        {
            _inputText = Value.Value.ToString(DisplayFormat, Culture);
            _displayMonth = new DateTime(Value.Value.Year, Value.Value.Month, 1);
            _hour = Value.Value.Hour;
            _minute = Value.Value.Minute;
        }
        else
        {
            _inputText = string.Empty;
            // With no value, the calendar opens on the current month and the time fields reset to
            // 00:00.
            _displayMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            _hour = 0;
            _minute = 0;
        }
    }

    // ── Input events ──

    private void HandleInputFocus()
    {
        // A disabled picker never opens; the popup state stays unchanged.
        if (Disabled) return;

        _isOpen = true;
        _view = CalendarView.Days;
        if (Value is not null)
            _displayMonth = new DateTime(Value.Value.Year, Value.Value.Month, 1);
        // Recomputing the year page here means the Years view later starts around the month being
        // shown, not an older page.
        _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
    }

    /// <summary>
    /// Opening resets the view and month exactly as focusing does; closing this way leaves typed
    /// text unparsed until the next blur, Enter or Tab.
    /// </summary>
    private void ToggleCalendar()
    {
        if (Disabled) return;

        _isOpen = !_isOpen;
        if (_isOpen)
        {
            _view = CalendarView.Days;
            if (Value is not null)
                _displayMonth = new DateTime(Value.Value.Year, Value.Value.Month, 1);
            _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
        }
    }

    private void CloseCalendar()
    {
        _isOpen = false;
        _view = CalendarView.Days;
    }

    /// <summary>
    /// The popup is closed before parsing so that the input's own blur, which bails out while open,
    /// does not race this commit.
    /// </summary>
    private async Task HandleBackdropClick()
    {
        _isOpen = false;
        await TryParseInput();
    }

    private async Task SelectDay(DateTime date)
    {
        // Days outside MinDate/MaxDate by date part are ignored outright rather than clamped.
        if (IsDayDisabled(date)) return;

        if (ShowTime)
        {
            // Keep calendar open; preserve existing hour/minute
            var dt = date.Date.AddHours(_hour).AddMinutes(_minute);
            // Keeps a same-day bound's time; with MinDate at 14:30 on that day and staged 09:00,
            // the value becomes 14:30.
            dt = ClampToRange(dt);
            await SetValue(dt);
        }
        else
        {
            var dt = date.Date;
            dt = ClampToRange(dt);
            await SetValue(dt);
            // Without time selection a single click completes the choice, so the popup closes
            // after the value is stored.
            CloseCalendar();
        }
    }

    /// <summary>
    /// Does nothing until a day has been picked, because the staged hour and minute need a date to
    /// attach to.
    /// </summary>
    private async Task ConfirmTimeSelection()
    {
        if (Value is null) return;
        // ClampTime pulls the staged time inside the bounds on a boundary day, then ClampToRange
        // covers everything else.
        var dt = ClampTime(Value.Value.Date, _hour, _minute);
        dt = ClampToRange(dt);
        await SetValue(dt);
        CloseCalendar();
    }

    private async Task SelectToday()
    {
        var today = DateTime.Today;
        // Today is checked by date part only, so the button is inert when today lies outside the
        // range.
        if (IsDayDisabled(today)) return;
        _displayMonth = new DateTime(today.Year, today.Month, 1);

        if (ShowTime)
        {
            // With time shown, the current clock time is used and also copied into the staged
            // fields, so the time inputs match what was stored; the popup stays open for
            // adjustment.
            var now = DateTime.Now;
            _hour = now.Hour;
            _minute = now.Minute;
            await SetValue(ClampToRange(now));
        }
        else
        {
            // Clamped like a picked day, so a MinDate later today is kept.
            await SetValue(ClampToRange(today));
            CloseCalendar();
        }
    }

    /// <summary>
    /// Clearing goes through SetValue so the text is emptied and ValueChanged fires with null.
    /// </summary>
    private async Task HandleClear()
    {
        await SetValue(null);
        await _inputElement.FocusAsync();
    }

    private async Task HandleInputBlur()
    {
        // While open, leaving the input is assumed to be a move into the popup; the backdrop click
        // or Tab path does the parse instead.
        if (_isOpen) return;
        await TryParseInput();
    }

    private async Task HandleInputKeyDown(KeyboardEventArgs e)
    {
        switch (e.Key)
        {
            // Commits the typed text but leaves the popup open or closed as it was.
            case "Enter":
                await TryParseInput();
                break;
            // Discards anything typed since the last commit by rebuilding the text from Value.
            case "Escape":
                CloseCalendar();
                SyncFromValue();
                break;
            // Tab closes the popup first, then commits, mirroring a backdrop click.
            case "Tab":
                if (_isOpen)
                {
                    _isOpen = false;
                    await TryParseInput();
                }
                break;
        }
    }

    private void HandleCalendarKeyDown(KeyboardEventArgs e)
    {
        // Only Escape is handled inside the popup, and it closes without touching the typed text.
        if (e.Key == "Escape")
            CloseCalendar();
    }

    private async Task TryParseInput()
    {
        // Blank or whitespace text means clear; SetValue is skipped when Value is already null, so
        // no redundant ValueChanged fires.
        if (string.IsNullOrWhiteSpace(_inputText))
        {
            if (Value is not null)
                await SetValue(null);
            return;
        }

        // First tries an exact match against DisplayFormat; if that fails, a lenient culture-aware
        // parse accepts other recognisable forms, such as a date typed without the time part.
        if (DateTime.TryParseExact(_inputText, DisplayFormat, Culture, DateTimeStyles.None, out var parsed))
        {
            parsed = ClampToRange(parsed);
            await SetValue(parsed);
        }
        else if (DateTime.TryParse(_inputText, Culture, DateTimeStyles.None, out parsed))
        {
            // Both parse paths clamp, so out-of-range text is pulled to the nearest bound instead
            // of being rejected.
            parsed = ClampToRange(parsed);
            await SetValue(parsed);
        }
        else
        {
            // Reset to current value display
            SyncFromValue();
        }
    }

    /// <summary>
    /// Stores raw text only; nothing is parsed or validated until TryParseInput runs.
    /// </summary>
    private void HandleInputChange(ChangeEventArgs e)
    {
        _inputText = e.Value?.ToString() ?? string.Empty;
    }

    // ── Calendar navigation ──

    private void NavigatePrev()
    {
        // Each view steps by its own unit: one month in Days, one year in Months, one 12-year page
        // in Years.
        switch (_view)
        {
            case CalendarView.Days:
                _displayMonth = _displayMonth.AddMonths(-1);
                break;
            case CalendarView.Months:
                _displayMonth = _displayMonth.AddYears(-1);
                break;
            case CalendarView.Years:
                _yearRangeStart -= 12;
                break;
        }
    }

    private void NavigateNext()
    {
        switch (_view)
        {
            case CalendarView.Days:
                _displayMonth = _displayMonth.AddMonths(1);
                break;
            case CalendarView.Months:
                _displayMonth = _displayMonth.AddYears(1);
                break;
            case CalendarView.Years:
                _yearRangeStart += 12;
                break;
        }
    }

    /// <summary>
    /// Years is the top level, so DrillUp does nothing there; CanDrillUp lets the header reflect
    /// that.
    /// </summary>
    private void DrillUp()
    {
        switch (_view)
        {
            case CalendarView.Days:
                _view = CalendarView.Months;
                break;
            case CalendarView.Months:
                // The page is realigned to the displayed year, which may have moved since the
                // popup opened.
                _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
                _view = CalendarView.Years;
                break;
        }
    }

    private void SelectMonth(int month)
    {
        // Keeps the displayed year and jumps straight back to the day grid.
        _displayMonth = new DateTime(_displayMonth.Year, month, 1);
        _view = CalendarView.Days;
    }

    private void SelectYear(int year)
    {
        // Keeps the displayed month and returns to the month grid rather than to days.
        _displayMonth = new DateTime(year, _displayMonth.Month, 1);
        _view = CalendarView.Months;
    }

    // ── Time input ──

    private void HandleHourChange(ChangeEventArgs e)
    {
        // Non-numeric input leaves the previous hour; numbers are clamped, so "25" becomes 23 and
        // "-3" becomes 0.
        if (int.TryParse(e.Value?.ToString(), out var h))
            _hour = Math.Clamp(h, 0, 23);
    }

    private void HandleMinuteChange(ChangeEventArgs e)
    {
        // Same rule as hours: unparsable text is ignored and numbers are clamped into 0 to 59.
        if (int.TryParse(e.Value?.ToString(), out var m))
            _minute = Math.Clamp(m, 0, 59);
    }

    // ── Helpers ──

    private async Task SetValue(DateTime? newValue)
    {
        // SyncFromValue runs before ValueChanged, so the text box already shows the normalised,
        // formatted value when the parent reacts.
        Value = newValue;
        SyncFromValue();
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
    }

    /// <summary>
    /// Compares date parts only, so any time on MinDate's or MaxDate's day counts as enabled.
    /// </summary>
    private bool IsDayDisabled(DateTime date)
    {
        if (MinDate.HasValue && date.Date < MinDate.Value.Date) return true;
        if (MaxDate.HasValue && date.Date > MaxDate.Value.Date) return true;
        return false;
    }

    /// <summary>
    /// Full DateTime comparison, so a midnight pick on MinDate's day is raised to MinDate's time;
    /// MaxDate is applied second and wins if the bounds cross.
    /// </summary>
    private DateTime ClampToRange(DateTime date)
    {
        if (MinDate.HasValue && date < MinDate.Value)
            date = MinDate.Value;
        if (MaxDate.HasValue && date > MaxDate.Value)
            date = MaxDate.Value;
        return date;
    }

    /// <summary>
    /// Adjusts only on a bound's own day; e.g. MinDate at 09:45 with staged 08:50 raises the hour
    /// to 9 and keeps minute 50, giving 09:50, while 09:20 becomes 09:45.
    /// </summary>
    private DateTime ClampTime(DateTime date, int hour, int minute)
    {
        hour = Math.Clamp(hour, 0, 23);
        minute = Math.Clamp(minute, 0, 59);
        var dt = date.Date.AddHours(hour).AddMinutes(minute);

        if (MinDate.HasValue && dt.Date == MinDate.Value.Date)
        {
            if (hour < MinDate.Value.Hour)
                hour = MinDate.Value.Hour;
            if (hour == MinDate.Value.Hour && minute < MinDate.Value.Minute)
                minute = MinDate.Value.Minute;
            dt = date.Date.AddHours(hour).AddMinutes(minute);
        }
        if (MaxDate.HasValue && dt.Date == MaxDate.Value.Date)
        {
            if (hour > MaxDate.Value.Hour)
                hour = MaxDate.Value.Hour;
            if (hour == MaxDate.Value.Hour && minute > MaxDate.Value.Minute)
                minute = MaxDate.Value.Minute;
            dt = date.Date.AddHours(hour).AddMinutes(minute);
        }
        return dt;
    }

    // ── Calendar rendering helpers ──

    private string HeaderLabel => _view switch
    {
        CalendarView.Days => _displayMonth.ToString("MMMM yyyy", Culture),
        CalendarView.Months => _displayMonth.Year.ToString(Culture),
        CalendarView.Years => $"{_yearRangeStart} – {_yearRangeStart + 11}",
        _ => string.Empty,
    };

    /// <summary>
    /// False only in Years, the top of the drill chain; it drives the header label styling.
    /// </summary>
    private bool CanDrillUp => _view != CalendarView.Years;

    private List<string> DayNames
    {
        get
        {
            // FirstDayOfWeek numbering matches AbbreviatedDayNames, where Sunday is 0; with Monday
            // first, index (i + 1) % 7 runs from Monday and ends at Sunday.
            var firstDay = (int)Culture.DateTimeFormat.FirstDayOfWeek;
            return Enumerable.Range(0, 7)
                .Select(i => Culture.DateTimeFormat.AbbreviatedDayNames[(i + firstDay) % 7])
                .ToList();
        }
    }

    private List<CalendarCell> CalendarCells
    {
        get
        {
            var cells = new List<CalendarCell>();
            var firstOfMonth = new DateTime(_displayMonth.Year, _displayMonth.Month, 1);
            var firstDayOfWeek = (int)Culture.DateTimeFormat.FirstDayOfWeek;
            // Number of previous-month days before the 1st; a month starting on Wednesday (3) in a
            // Monday-first culture (1) gives (3 - 1 + 7) % 7 = 2.
            var startOffset = ((int)firstOfMonth.DayOfWeek - firstDayOfWeek + 7) % 7;
            var daysInMonth = DateTime.DaysInMonth(_displayMonth.Year, _displayMonth.Month);
            // Walking back by the offset puts the grid's first cell on the culture's first
            // weekday.
            var gridStart = firstOfMonth.AddDays(-startOffset);

            // Previous month leading days
            for (var i = 0; i < startOffset; i++)
            {
                var d = gridStart.AddDays(i);
                cells.Add(new CalendarCell
                {
                    Day = d.Day.ToString(Culture),
                    Date = d,
                    IsCurrentMonth = false,
                    IsToday = d.Date == DateTime.Today,
                    IsSelected = Value is not null && d.Date == Value.Value.Date,
                    IsDisabled = IsDayDisabled(d),
                });
            }

            // Current month days
            for (var day = 1; day <= daysInMonth; day++)
            {
                // Current-month cells are built from the day number directly; IsSelected compares
                // dates only, so the time part of Value does not matter.
                var date = new DateTime(_displayMonth.Year, _displayMonth.Month, day);
                cells.Add(new CalendarCell
                {
                    Day = day.ToString(Culture),
                    Date = date,
                    IsCurrentMonth = true,
                    IsToday = date.Date == DateTime.Today,
                    IsSelected = Value is not null && date.Date == Value.Value.Date,
                    IsDisabled = IsDayDisabled(date),
                });
            }

            // Next month trailing days (fill to 42 = 6 rows)
            var remaining = 42 - cells.Count;
            // Trailing cells count from the 1st of the next month; at most 6 leading plus 31 days
            // is 37, so at least 5 trailing cells are always added to reach 42.
            var nextMonthStart = firstOfMonth.AddMonths(1);
            for (var i = 0; i < remaining; i++)
            {
                var d = nextMonthStart.AddDays(i);
                cells.Add(new CalendarCell
                {
                    Day = d.Day.ToString(Culture),
                    Date = d,
                    IsCurrentMonth = false,
                    IsToday = d.Date == DateTime.Today,
                    IsSelected = Value is not null && d.Date == Value.Value.Date,
                    IsDisabled = IsDayDisabled(d),
                });
            }

            return cells;
        }
    }

    /// <summary>
    /// Index m - 1 maps month 1 to the first abbreviated name; the list has exactly 12 entries.
    /// </summary>
    private List<string> MonthNames =>
        Enumerable.Range(1, 12)
            .Select(m => Culture.DateTimeFormat.AbbreviatedMonthNames[m - 1])
            .ToList();

    private string GetMonthCellClasses(int month)
    {
        var baseClasses = "py-2 rounded-lg text-sm transition-colors";
        // The selected month is only marked when Value falls in the displayed year; selection
        // styling takes priority over the current-month highlight.
        if (Value is not null && Value.Value.Year == _displayMonth.Year && Value.Value.Month == month)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";
        if (_displayMonth.Month == month)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return $"{baseClasses} text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string GetYearCellClasses(int year)
    {
        var baseClasses = "py-2 rounded-lg text-sm transition-colors";
        // The selected year wins over the displayed-year highlight when both apply.
        if (Value is not null && Value.Value.Year == year)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";
        if (_displayMonth.Year == year)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return $"{baseClasses} text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    // ── CSS classes ──

    private string InputContainerClasses => "relative flex items-center";

    /// <summary>
    /// Empty fragments are filtered out before joining, so no double spaces appear; pr-20 keeps
    /// right padding clear for the absolutely positioned action buttons.
    /// </summary>
    private string InputClasses =>
        string.Join(" ", new[]
        {
            "w-full",
            "bg-white dark:bg-bw-neutral-900",
            "text-left",
            "text-bw-neutral-900 dark:text-bw-neutral-50",
            "placeholder:text-bw-neutral-400 dark:placeholder:text-bw-neutral-500",
            "pr-20",
            InputSizeClass,
            InputBorderClass,
            InputShadowClass,
            InputStateClass,
        }.Where(c => !string.IsNullOrWhiteSpace(c)));

    private string InputSizeClass => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
        ComponentSize.Md => "px-4 py-2 text-base rounded-lg",
        ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
        _ => "px-4 py-2 text-base rounded-lg",
    };

    private string InputBorderClass => HasErrors
        ? "border-2 border-bw-danger-500"
        : "border border-bw-neutral-200 dark:border-bw-neutral-700";

    private string InputShadowClass => Shadow switch
    {
        ComponentShadow.None => "shadow-none",
        ComponentShadow.Sm => "shadow-sm",
        ComponentShadow.Md => "shadow-md",
        ComponentShadow.Lg => "shadow-lg",
        ComponentShadow.Xl => "shadow-xl",
        ComponentShadow.Xl2 => "shadow-2xl",
        _ => "shadow-none",
    };

    /// <summary>
    /// Disabled is checked first, so it overrides Readonly styling when both are set.
    /// </summary>
    private string InputStateClass
    {
        get
        {
            if (Disabled)
                return "opacity-50 cursor-not-allowed";
            if (Readonly)
                return "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800";
            return "cursor-text hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 " +
                   "focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";
        }
    }

    /// <summary>
    /// Vertically centres the clear and toggle buttons at the right edge, with inset and gap
    /// growing with Size.
    /// </summary>
    private string ActionButtonsClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-1.5 top-1/2 -translate-y-1/2 flex items-center gap-0.5",
        ComponentSize.Md => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1",
        ComponentSize.Lg => "absolute right-2.5 top-1/2 -translate-y-1/2 flex items-center gap-1",
        _ => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1",
    };

    private string IconButtonClasses => Size switch
    {
        ComponentSize.Sm => "p-1 rounded-md text-bw-neutral-400 dark:text-bw-neutral-500 " +
                            "hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 " +
                            "hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Md => "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 " +
                            "hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 " +
                            "hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Lg => "p-1.5 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 " +
                            "hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 " +
                            "hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        _ => "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 " +
                            "hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 " +
                            "hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
    };

    private string PopupClasses => Size switch
    {
        ComponentSize.Sm => "absolute left-0 top-full z-50 mt-1 bg-white dark:bg-bw-neutral-900 " +
                            "border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-3 w-64",
        ComponentSize.Md => "absolute left-0 top-full z-50 mt-1 bg-white dark:bg-bw-neutral-900 " +
                            "border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 w-72",
        ComponentSize.Lg => "absolute left-0 top-full z-50 mt-1 bg-white dark:bg-bw-neutral-900 " +
                            "border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-5 w-80",
        _ => "absolute left-0 top-full z-50 mt-1 bg-white dark:bg-bw-neutral-900 " +
                            "border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 w-72",
    };

    private string NavButtonClasses =>
        "text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-primary-600 p-1 rounded-lg " +
        "hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 transition-colors";

    private string HeaderLabelClasses =>
        CanDrillUp
            ? "font-medium text-bw-neutral-900 dark:text-bw-neutral-50 text-sm select-none cursor-pointer hover:text-bw-primary-600 transition-colors"
            : "font-medium text-bw-neutral-900 dark:text-bw-neutral-50 text-sm select-none";

    private string DayNameClasses =>
        "text-xs font-medium text-bw-neutral-500 dark:text-bw-neutral-400 text-center select-none";

    /// <summary>
    /// Checks run in priority order: days outside the displayed month are always muted, even when
    /// selected or disabled, and disabled wins over selected and today.
    /// </summary>
    private string GetDayCellClasses(CalendarCell cell)
    {
        var baseClasses = "w-8 h-8 rounded-lg text-sm flex items-center justify-center transition-colors";

        if (!cell.IsCurrentMonth)
            return $"{baseClasses} text-bw-neutral-300 dark:text-bw-neutral-600 cursor-default";

        if (cell.IsDisabled)
            return $"{baseClasses} text-bw-neutral-300 dark:text-bw-neutral-600 opacity-40 cursor-not-allowed";

        if (cell.IsSelected)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";

        if (cell.IsToday)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";

        return $"{baseClasses} text-bw-neutral-900 dark:text-bw-neutral-50 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string TimeInputClasses =>
        "w-14 px-2 py-1.5 border border-bw-neutral-200 dark:border-bw-neutral-700 " +
        "rounded-lg text-sm text-center text-bw-neutral-900 dark:text-bw-neutral-50 bg-white dark:bg-bw-neutral-800 " +
        "focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";

    private string ConfirmButtonClasses =>
        "px-3 py-1.5 rounded-lg bg-bw-primary-600 text-white text-sm font-medium " +
        "hover:bg-bw-primary-700 transition-colors";

    private string TodayButtonClasses =>
        "text-sm text-bw-primary-600 hover:text-bw-primary-700 font-medium cursor-pointer";

    // ── Inner types ──

    private enum CalendarView { Days, Months, Years }

    /// <summary>
    /// Immutable per-render snapshot of one grid day; CalendarCells rebuilds all 42 on each access,
    /// so flags follow the latest Value and bounds.
    /// </summary>
    private sealed class CalendarCell
    {
        public string Day { get; init; } = string.Empty;
        public DateTime Date { get; init; }
        public bool IsCurrentMonth { get; init; }
        public bool IsToday { get; init; }
        public bool IsSelected { get; init; }
        public bool IsDisabled { get; init; }
    }
}
