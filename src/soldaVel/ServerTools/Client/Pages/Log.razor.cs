/*
 * Shows the server log file in a read-only textarea, loads it after the first render and keeps it
 * current. LoadLogFile reads the whole file, records the byte offset it reached and starts one
 * background thread running TailFile. TailFile polls the file size every 500 ms and appends new
 * bytes to LogText and, for matching lines, to LogTextSearchResult. Because these updates come
 * from outside the renderer, it re-renders through InvokeAsync. A 3-second RetryTimer reloads the
 * file after a read failure or when the file shrinks, and a successful load disables it. Dispose
 * sets Disposed, which ends the tail loop, and stops the timer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using soldaVel.ServerTools.Shared.Data.HelperModels;
using soldaVel.ServerTools.Client.Helpers;

namespace soldaVel.ServerTools.Client.Pages
{
    [Route("/log")]
    public class Log : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared by both textareas; white-space pre with horizontal scrolling keeps every log line
        /// on a single row.
        /// </summary>
        private const string TextAreaStyle = "font-kerning:none; font-family: log; resize: none;  white-space: pre;overflow-wrap: normal;overflow-x: scroll;";

        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        /// <summary>
        /// Used as the rows attribute of the main textarea, so about 20 lines are visible at once.
        /// </summary>
        private int LinesCount { get; set; } = 20;
        private int FontSize { get; set; }
        /// <summary>
        /// Set by the switch, set to true by ScrollBottom and to false by ScrollTop. It is read
        /// after a search and after each chunk the tail thread appends.
        /// </summary>
        private bool AutoScroll { get; set; } = true;
        private string LogText { get; set; } = string.Empty;
        private string LogTextSearchResult { get; set; } = string.Empty;
        private SingleString SearchText { get; set; } = new();
        /// <summary>
        /// Starts true, so the first render shows only the busy notice. It also pauses the tail
        /// loop, which skips its cycles while a full load is running.
        /// </summary>
        private bool Loading { get; set; } = true;
        /// <summary>
        /// While true, rendering stops before the search form and the result, so only the busy
        /// notice is shown in their place.
        /// </summary>
        private bool SearchLoading { get; set; }
        private bool LogLoadingError { get; set; } = false;
        /// <summary>
        /// Bytes taken by the full read; the tail thread starts reading from this offset so no
        /// byte is shown twice.
        /// </summary>
        private long InitialBytesRead { get; set; } = 0;
        private Thread? TailThread { get; set; }
        /// <summary>
        /// Guards against a second tail thread. The thread sets it itself, and it is cleared only
        /// when the thread leaves because the file shrank, which lets the next load start a new
        /// one.
        /// </summary>
        private bool ThreadIsRunning { get; set; } = false;
        /// <summary>
        /// The 3000 ms interval is set in OnInitialized. The timer keeps its default repeating
        /// behaviour, so once enabled it calls LoadLogFile every 3 seconds until a load succeeds
        /// and disables it.
        /// </summary>
        private System.Timers.Timer RetryTimer { get; set; } = new();
        /// <summary>
        /// Set when the page is left; the tail thread ends at its next cycle.
        /// </summary>
        private bool Disposed { get; set; }

        /// <summary>
        /// The controls render only after loading ends; until then the header and the busy notice
        /// are all that appear.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>T2med Server Log</h3>");

            if (Loading)
            {
                builder.AddMarkupContent(1, "<article aria-busy=\"true\">\r\n        Lade Log...\r\n    </article>");
                return;
            }

            builder.OpenElement(2, "h6");
            // Shows the path of the file being read, which is also the path used by LoadLogFile
            // and TailFile.
            builder.AddContent(3, DirectoryHelper.GetT2LogFile());
            builder.CloseElement();

            builder.OpenElement(4, "textarea");
            builder.AddAttribute(5, "class", "w-100 form-control mb-3");
            builder.AddAttribute(6, "id", "logViewer");
            builder.AddAttribute(7, "rows", LinesCount);
            builder.AddAttribute(8, "style", TextAreaStyle);
            builder.AddAttribute(9, "readonly");
            // The value is pushed from LogText on every render. The textarea is readonly, so the
            // onchange binder only mirrors the field and gets no user edits.
            builder.AddAttribute(10, "value", BindConverter.FormatValue(LogText));
            builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, value => LogText = value, LogText));
            // Tells the renderer that the browser itself updates the value attribute on change, so
            // its diff of that attribute stays in step.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "mb-3 d-flex");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "form-check form-switch");
            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "class", "form-check-input");
            builder.AddAttribute(18, "type", "checkbox");
            builder.AddAttribute(19, "id", "autoscroll");
            builder.AddAttribute(20, "checked", BindConverter.FormatValue(AutoScroll));
            builder.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, value => AutoScroll = value, AutoScroll));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(23, "<label class=\"form-check-label\" for=\"autoscroll\">Autoscroll</label>");
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "ms-auto");
            builder.OpenElement(27, "button");
            builder.AddAttribute(28, "class", "btn btn-primary");
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScrollTop));
            builder.AddMarkupContent(30, "<i class=\"bi bi-arrow-up\"></i>");
            builder.CloseElement();
            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "class", "btn btn-primary");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScrollBottom));
            builder.AddMarkupContent(35, "<i class=\"bi bi-arrow-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Returning here hides the search form and the previous result until DoSearch
            // finishes.
            if (SearchLoading)
            {
                builder.AddMarkupContent(36, "<article aria-busy=\"true\">\r\n            Lade Suchergebnis...\r\n        </article>");
                return;
            }

            // The EditForm's model is SearchText, and submitting runs DoSearch. The InputText
            // inside is bound two ways through Value, ValueChanged and ValueExpression.
            builder.OpenComponent<EditForm>(37);
            builder.AddComponentParameter(38, "Model", SearchText);
            builder.AddComponentParameter(39, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, DoSearch));
            builder.AddComponentParameter(40, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenElement(41, "div");
                formBuilder.AddAttribute(42, "class", "input-group mb-3");
                formBuilder.OpenComponent<InputText>(43);
                formBuilder.AddComponentParameter(44, "class", "form-control");
                formBuilder.AddComponentParameter(45, "placeholder", "Log durchsuchen");
                formBuilder.AddComponentParameter(46, "Value", SearchText.Value);
                formBuilder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText.Value = value));
                // InputText requires this expression to identify the bound field within the form's
                // EditContext.
                formBuilder.AddComponentParameter(48, "ValueExpression", (Expression<Func<string>>)(() => SearchText.Value));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(50, "<button class=\"btn btn-primary\" type=\"submit\">Suchen</button>");
                formBuilder.OpenElement(51, "button");
                formBuilder.AddAttribute(52, "class", "btn btn-secondary");
                formBuilder.AddAttribute(53, "type", "button");
                formBuilder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
                formBuilder.AddContent(55, "X");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Whitespace-only results are not shown; a search with no hits shows the text "Kein
            // Ergebnis" instead of hiding the box.
            if (!string.IsNullOrWhiteSpace(LogTextSearchResult))
            {
                builder.AddMarkupContent(56, "<h5>Suchergebnis</h5>");
                builder.OpenElement(57, "textarea");
                builder.AddAttribute(58, "class", "w-100 form-control");
                builder.AddAttribute(59, "id", "logViewerSearch");
                builder.AddAttribute(60, "rows", "10");
                builder.AddAttribute(61, "style", TextAreaStyle);
                builder.AddAttribute(62, "readonly");
                builder.AddAttribute(63, "value", BindConverter.FormatValue(LogTextSearchResult));
                builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, value => LogTextSearchResult = value, LogTextSearchResult));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Only prepares the timer here and does not start it. The file is loaded in
        /// OnAfterRenderAsync, once the textarea exists for scrolling.
        /// </summary>
        protected override void OnInitialized()
        {
            RetryTimer.Interval = 3000;
            RetryTimer.Elapsed += OnRetryTimer;
        }

        /// <summary>
        /// Shows the busy state first, then filters on a worker task and renders again. Because it
        /// runs as an event callback of this component, the early return still gets a render
        /// afterwards.
        /// </summary>
        private async Task DoSearch()
        {
            SearchLoading = true;
            StateHasChanged();

            // Only an empty string clears the result here. A null value compares false and falls
            // through to a search for the empty string, which keeps every line.
            if (SearchText?.Value?.Length == 0)
            {
                LogTextSearchResult = string.Empty;
                SearchLoading = false;
                return;
            }

            await Task.Run(() =>
            {
                // Splits LogText on Environment.NewLine and keeps the lines that contain the
                // search text, ignoring case. For the lines "a", "Error x", "b" and the search
                // "error", the result is "Error x".
                LogTextSearchResult = string.Join(Environment.NewLine, LogText.Split(Environment.NewLine).Where(x => x.ToLower().Contains(SearchText?.Value?.ToLower() ?? string.Empty)));

                if (LogTextSearchResult.Length == 0)
                {
                    LogTextSearchResult = "Kein Ergebnis";
                }
            });

            SearchLoading = false;
            StateHasChanged();

            // Runs after the render so the result textarea exists when it is scrolled.
            if (AutoScroll)
                await ScrollTextAreaToEnd();
        }

        /// <summary>
        /// Only the first render loads the file; later renders, including those the tail thread
        /// triggers, do not reload it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstrender)
        {
            if (firstrender)
            {
                await LoadLogFile();
            }
        }

        /// <summary>
        /// Called from the first render and from the timer thread. Every render request therefore
        /// goes through InvokeAsync.
        /// </summary>
        private async Task LoadLogFile()
        {
            Loading = true;
            await InvokeAsync(StateHasChanged);

            string? fileName = DirectoryHelper.GetT2LogFile();

            try
            {
                // FileShare.ReadWrite allows reading while the server keeps the file open for
                // writing. The StreamReader's using disposes this stream with it.
                FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var content = string.Empty;
                using (var reader = new StreamReader(stream, GetEncoding()))
                {
                    content = await reader.ReadToEndAsync();
                    // The position after ReadToEnd, so bytes written during the read are counted
                    // as read and not appended again by the tail thread.
                    InitialBytesRead = stream.Position;
                    // The search is reset because LogText is about to be replaced, so an old
                    // result would no longer match it.
                    SearchText.Value = "";
                    LogTextSearchResult = "";
                }

                LogText = content;
                // A successful read stops further retries.
                RetryTimer.Enabled = false;

                // No new thread is started while the earlier one is still polling, so a
                // timer-driven reload after a failure only refreshes LogText.
                if (!ThreadIsRunning)
                {
                    TailThread = new Thread(TailFile) { IsBackground = true };
                    TailThread.Start();
                }

            }
            catch (Exception ex)
            {
                // Turns on the 3-second reload cycle; the message below replaces the log text
                // until a later load succeeds.
                RetryTimer.Enabled = true;
                LogText = fileName + " konnte nicht gelesen werden! Erneuter Versuch in 3 Sekunden!";
                await Task.Delay(1000);
                Console.WriteLine("Error reading log: " + ex.Message);
            }

            // Every load, whether it succeeded or failed, ends by rendering and then scrolling to
            // the end, regardless of AutoScroll, after a 100 ms pause.
            Loading = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(100);
            await ScrollTextAreaToEnd();
        }

        /// <summary>
        /// UTF-8 on Linux and Latin-1 on other systems; TailFile decodes appended bytes with the
        /// same choice.
        /// </summary>
        private Encoding GetEncoding()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? Encoding.UTF8 : Encoding.Latin1;
        }

        /// <summary>
        /// Scrolls both textareas. Any interop error is swallowed, and if the first call throws,
        /// the second is skipped.
        /// </summary>
        private async Task ScrollTextAreaToEnd()
        {
            try
            {
                await JS.InvokeVoidAsync("scrollToEnd", "logViewer");
                await JS.InvokeVoidAsync("scrollToEnd", "logViewerSearch");

            }
            catch
            {
            }
        }

        /// <summary>
        /// Declared as async void because it is a timer event handler; it runs on a timer thread,
        /// not the renderer.
        /// </summary>
        private async void OnRetryTimer(object? source, ElapsedEventArgs e)
        {
            await LoadLogFile();
        }

        /// <summary>
        /// Runs on its own background thread, which does not keep the process alive, polling every
        /// 500 ms until the page is left or the file shrinks.
        /// </summary>
        private async void TailFile()
        {
            // A second call returns at once, so at most one polling loop runs per page instance.
            if (ThreadIsRunning)
                return;

            ThreadIsRunning = true;

            // Starts at the offset where the full read ended, so the text LoadLogFile already
            // holds is not appended again.
            long lastReadLength = InitialBytesRead;

            while (!Disposed)
            {
                // Sleeps on this dedicated thread, not the renderer's, so the page stays
                // responsive.
                Thread.Sleep(500);

                // Cycles are skipped while a full load runs, so nothing is appended to text that
                // is about to be replaced.
                if (!Loading)
                {
                    string? fileName = DirectoryHelper.GetT2LogFile();

                    try
                    {
                        // Compares sizes only; a file rewritten to the same or a greater length is
                        // not recognised as replaced.
                        long currentFileLength = new FileInfo(fileName).Length;
                        // A file shorter than what was read is taken as replaced or truncated:
                        // the thread ends and the timer reloads the whole file, which starts a new
                        // thread.
                        if (currentFileLength < lastReadLength)
                        {
                            RetryTimer.Enabled = true;
                            ThreadIsRunning = false;
                            break;
                        }

                        // Only growth is read.
                        if (currentFileLength > lastReadLength)
                        {
                            using FileStream fs = new(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            // Resumes right after the last byte read; reading continues in
                            // 1024-byte chunks until Read returns 0.
                            fs.Seek(lastReadLength, SeekOrigin.Begin);
                            var buffer = new byte[1024];
                            while (true)
                            {
                                // The count is added before the zero check, which does no harm
                                // because a zero read leaves the offset unchanged. For example,
                                // 2500 new bytes are read as 1024, 1024, 452, then 0.
                                var bytesRead = fs.Read(buffer, 0, buffer.Length);
                                lastReadLength += bytesRead;
                                if (bytesRead == 0)
                                    break;

                                var text = "";

                                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                                {
                                    text = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                                }
                                else
                                {
                                    text = Encoding.Latin1.GetString(buffer, 0, bytesRead);
                                }

                                LogText += text;

                                // Matching is case-insensitive, and appended lines are put after a
                                // newline separator even when the result was empty.
                                if (!string.IsNullOrWhiteSpace(SearchText.Value) && text.ToLower().Contains(SearchText.Value.ToLower()))
                                {
                                    // Only the chunk's matching lines are appended, as in DoSearch; a
                                    // match split across two chunks is missed.
                                    LogTextSearchResult += Environment.NewLine + string.Join(Environment.NewLine, text.Split(Environment.NewLine).Where(x => x.ToLower().Contains(SearchText.Value.ToLower())));
                                }

                                // InvokeAsync moves the render onto the renderer's context,
                                // because this code runs on the background thread.
                                await InvokeAsync(StateHasChanged);

                                if (AutoScroll)
                                    await ScrollTextAreaToEnd();
                            }
                        }

                        // Renders on every cycle, including cycles where the file did not grow.
                        await InvokeAsync(StateHasChanged);
                    }
                    catch (Exception ex)
                    {
                        // After a failure the loop keeps polling. The timer's reload then replaces
                        // the message and starts no second thread, because ThreadIsRunning is
                        // still set.
                        Console.WriteLine("Error tailing Log: " + ex.Message);

                        try
                        {
                            // Setting Enabled on a timer that Dispose has already disposed throws
                            // ObjectDisposedException, which the catch below handles.
                            RetryTimer.Enabled = true;
                            LogText = fileName + " konnte nicht gelesen werden! Erneuter Versuch in 3 Sekunden!";
                            await Task.Delay(1000);
                        }
                        catch
                        {
                            // Reached when the timer cannot be re-enabled, so no automatic reload
                            // will follow.
                            LogText = fileName + " konnte nicht gelesen werden! Erneuter Versuch konnte nicht gestartet werden. Bitte Seite neu laden.";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tail thread may still finish its current cycle; it ends at the next check of
        /// Disposed.
        /// </summary>
        public void Dispose()
        {
            Disposed = true;
            RetryTimer.Stop();
            RetryTimer.Dispose();
        }

        /// <summary>
        /// Scrolls only the main textarea and turns AutoScroll back on, so later appends follow the
        /// end again.
        /// </summary>
        private async Task ScrollBottom()
        {
            await JS.InvokeVoidAsync("scrollToEnd", "logViewer");
            AutoScroll = true;
        }

        /// <summary>
        /// Turns AutoScroll off so new chunks from the tail thread do not pull the view away from
        /// the top.
        /// </summary>
        private async Task ScrollTop()
        {
            await JS.InvokeVoidAsync("scrollToStart", "logViewer");
            AutoScroll = false;
        }

        /// <summary>
        /// Clears both the query and the result, which hides the result textarea on the render that
        /// follows.
        /// </summary>
        private void ClearSearch()
        {
            LogTextSearchResult = string.Empty;
            SearchText.Value = string.Empty;
            StateHasChanged();
        }

    }
}
