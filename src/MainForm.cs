/*
 * A Windows Forms tool that finds installation folders of one program, patches them with a bundled
 * script, picks which graphics cards that program may use, and restarts it. On show, the window
 * walks a fixed set of root folders to fill the shared controls list, reports how many of those
 * folders are patched, and reads the current per-user environment settings. It then builds the
 * card list from up to three sources: a probe program, an adapter query tool and a tool found on
 * the search path. Save writes the choices back as user-scope environment variables. Patch,
 * GetEngine and Restart launch child processes and copy those saved variables into each child's
 * environment.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// All state lives in this single form: its controls and the controls list are only touched from UI
/// event handlers, and every child process run here blocks the UI thread until it finishes or times
/// out.
/// </summary>
class MainForm : Form
{
    const string VERSION = "1.2";
    const string PY_B64 = "IyBTdHJhdGEgVjYyMCBmaXg6IHRlYWNoZXMgU3RyYXRhIENvbnRyb2wgKFdpbmRvd3MpIHRoZSBOYXZpIDIxIHNlcnZlci93b3Jrc3RhdGlvbiBjYXJkcyBpdCBkb2VzIG5vdCBsaXN0LgojIFJ1biB3aXRoIFN0cmF0YSdzIG93biBQeXRob246ICA8Y29udHJvbD5ccHl0aG9uXHB5dGhvbi5leGUgc3RyYXRhX3Y2MjBfZml4LnB5IDxhcHBseXx1bmRvfGNoZWNrPiA8Y29udHJvbCBmb2xkZXI+CiMgQ2hhbmdlcyAyIGZpbGVzIChzdHJhdGFfY29udHJvbFxlbmdpbmVfY29tcG9uZW50LnB5IGFuZCBzZXR1cC5weSksIGtlZXBzIC52NjIwYmFrIGNvcGllcywgYW5kIGlzIHNhZmUgdG8gcnVuIGFnYWluLgppbXBvcnQgb3MsIHJlLCBzaHV0aWwsIHN5cwpmcm9tIHBhdGhsaWIgaW1wb3J0IFBhdGgKClRBRyA9ICJWNjIwZml4IgojIE5hdmkgMjEgKGdmeDEwMzApIFBDSSBpZHMgU3RyYXRhIGRvZXMgbm90IGxpc3QuIFN0cmF0YSdzIFJYIDYwMDAgKHJkbmEyKSBlbmdpbmUgaGFzIGdmeDEwMzAgY29kZSBmb3IgYWxsIG9mIHRoZW0uCk5BVkkyMSA9IHsweDczQTE6ICJSYWRlb24gUHJvIFY2MjAiLCAweDczQUU6ICJSYWRlb24gUHJvIFY2MjAgTXhHUFUiLCAweDczQTM6ICJSYWRlb24gUFJPIFc2ODAwIiwKICAgICAgICAgIDB4NzNBMjogIlJhZGVvbiBQcm8gVzY5MDBYIiwgMHg3M0FCOiAiUmFkZW9uIFBybyBXNjgwMFgifQojIENhcmRzIFN0cmF0YSBoYXMgbm8gZW5naW5lIGZvciBhdCBhbGwgKG5vIGNvZGUgaXMgY29tcGlsZWQgZm9yIHRoZWlyIGNoaXApLCByZXBvcnRlZCwgbmV2ZXIgbWFwcGVkLgpOT19FTkdJTkUgPSB7MHg3MzYyOiAoIlJhZGVvbiBQcm8gVjUyMCAvIFY1NDAgKE5hdmkgMTIpIiwgImdmeDEwMTEiKSwgMHg3MzYwOiAoIk5hdmkgMTIiLCAiZ2Z4MTAxMSIpLAogICAgICAgICAgICAgMHg2ODYwOiAoIlJhZGVvbiBQcm8gVjMyMCAvIFYzNDAgY2xhc3MgKFZlZ2EgMTApIiwgImdmeDkwMCIpLCAweDY4NjQ6ICgiUmFkZW9uIFBybyBWMzQwIChWZWdhIDEwKSIsICJnZng5MDAiKSwKICAgICAgICAgICAgIDB4Njg2QzogKCJSYWRlb24gUHJvIFYzNDAgLyBWMzIwIE14R1BVIChWZWdhIDEwKSIsICJnZng5MDAiKSwgMHg2ODY3OiAoIlJhZGVvbiBQcm8gVmVnYSA1NiAoVmVnYSAxMCkiLCAiZ2Z4OTAwIil9CklEUyA9ICIsICIuam9pbihmJzB4e2k6MDRYfTogImdmeDEwMzAiJyBmb3IgaSBpbiBOQVZJMjEpCk5BTUVfUkUgPSByIlY2MjB8VzY4MDB8VzY5MDBYPyIKCmRlZiBlY19wYXRjaCh0KToKICAgIGlmIFRBRyBpbiB0OiByZXR1cm4gdCwgImFscmVhZHkiCiAgICBhID0gJ1dJTl9BTURfREVWSUNFX0FSQ0ggPSB7JwogICAgaWYgYSBub3QgaW4gdDogcmV0dXJuIHQsICJuby10YWJsZSIKICAgIHQgPSB0LnJlcGxhY2UoYSwgYSArIElEUyArICIsICAjICIgKyBUQUcgKyAiXG4gICAgICAgICAgICAgICAgICAgICAgICIsIDEpCiAgICBiID0gJyAgICBmb3VuZCA9IHJlLnNlYXJjaChyIlxcYlJYICg2XFxkezN9KVxcYiIsIHRleHQpXG4nCiAgICBpZiBiIG5vdCBpbiB0OiByZXR1cm4gdCwgIm5vLW5hbWUiCiAgICB0ID0gdC5yZXBsYWNlKGIsIGYnICAgIGlmIHJlLnNlYXJjaChyIlxcYig/OntOQU1FX1JFfSlcXGIiLCB0ZXh0KTogICMge1RBR31cbiAgICAgICAgcmV0dXJuICJnZngxMDMwIlxuJyArIGIsIDEpCiAgICByZXR1cm4gdCwgInBhdGNoZWQiCgpkZWYgc2V0dXBfcGF0Y2godCk6CiAgICBpZiBUQUcgaW4gdDogcmV0dXJuIHQsICJhbHJlYWR5IgogICAgYSA9ICdfV0lOX0FNRF9ESUQgPSB7JwogICAgaWYgYSBub3QgaW4gdDogcmV0dXJuIHQsICJuby10YWJsZSIKICAgIHQgPSB0LnJlcGxhY2UoYSwgYSArIElEUyArICIsICAjICIgKyBUQUcgKyAiXG4gICAgICAgICAgICAgICAgIiwgMSkKICAgIGIgPSAnUlhcXHMqNjk1MHxXNjgwMCIsIHJlLkkpLCAiZ2Z4MTAzMCIpJwogICAgaWYgYiBub3QgaW4gdDogcmV0dXJuIHQsICJuby1uYW1lIgogICAgdCA9IHQucmVwbGFjZShiLCAnUlhcXHMqNjk1MHxXNjgwMHxXNjkwMHxWNjIwIiwgcmUuSSksICJnZngxMDMwIiknLCAxKQogICAgcmV0dXJuIHQsICJwYXRjaGVkIgoKRklMRVMgPSAoKCJzdHJhdGFfY29udHJvbC9lbmdpbmVfY29tcG9uZW50LnB5IiwgZWNfcGF0Y2gpLCAoInNldHVwLnB5Iiwgc2V0dXBfcGF0Y2gpKQoKZGVmIHJ3KHAsIGZuKToKICAgIHJhdyA9IHAucmVhZF9ieXRlcygpOyB0ZXh0ID0gcmF3LmRlY29kZSgidXRmLTgiKQogICAgbmV3LCBob3cgPSBmbih0ZXh0KQogICAgaWYgaG93ID09ICJwYXRjaGVkIjoKICAgICAgICBiYWsgPSBwLndpdGhfbmFtZShwLm5hbWUgKyAiLnY2MjBiYWsiKQogICAgICAgIGlmIG5vdCBiYWsuZXhpc3RzKCk6IHNodXRpbC5jb3B5MihwLCBiYWspCiAgICAgICAgcC53cml0ZV9ieXRlcyhuZXcuZW5jb2RlKCJ1dGYtOCIpKQogICAgICAgIGNvbXBpbGUobmV3LCBzdHIocCksICJleGVjIikgICAgICAgICAgIyBhIHN5bnRheCBlcnJvciBoZXJlIHdvdWxkIHN0b3AgU3RyYXRhOiBmYWlsIGxvdWRseSBpbnN0ZWFkCiAgICByZXR1cm4gaG93CgpkZWYgc2VsZnRlc3Qocm9vdCk6CiAgICAiIiJBZnRlciBhIGZpeDogYm90aCBmaWxlcyBtdXN0IGxvYWQgYW5kIG1hcCBhIFY2MjAgdG8gZ2Z4MTAzMCwgb3IgdGhlIGNoYW5nZSBpcyBwdXQgYmFjay4iIiIKICAgIGltcG9ydCBpbXBvcnRsaWIudXRpbAogICAgc3lzLnBhdGguaW5zZXJ0KDAsIHN0cihyb290KSkKICAgIGZyb20gc3RyYXRhX2NvbnRyb2wgaW1wb3J0IGVuZ2luZV9jb21wb25lbnQgYXMgZWMKICAgIGFzc2VydCBlYy53aW5kb3dzX2FtZF9jYXJkcyhbeyJ2ZW5kb3IiOiAiMTAwMiIsICJkZXZpY2UiOiAweDczQTEsICJuYW1lIjogIkFNRCBSYWRlb24gUHJvIFY2MjAiLCAidnJhbV9nYiI6IDMyfV0pWzBdWyJhcmNoIl0gPT0gImdmeDEwMzAiCiAgICBhc3NlcnQgZWMuZ2Z4X2Zyb21fbmFtZSgiQU1EIFJhZGVvbiBQUk8gVzY4MDAiKSA9PSAiZ2Z4MTAzMCIKICAgIHNwZWMgPSBpbXBvcnRsaWIudXRpbC5zcGVjX2Zyb21fZmlsZV9sb2NhdGlvbigic3RyYXRhX3NldHVwX2NoZWNrIiwgc3RyKHJvb3QgLyAic2V0dXAucHkiKSkKICAgIG1vZCA9IGltcG9ydGxpYi51dGlsLm1vZHVsZV9mcm9tX3NwZWMoc3BlYyk7IHNwZWMubG9hZGVyLmV4ZWNfbW9kdWxlKG1vZCkKICAgIGFzc2VydCBtb2Qud2luX2FtZF9hcmNoKDB4NzNBMSwgIiIpID09ICJnZngxMDMwIiBhbmQgbW9kLndpbl9hbWRfYXJjaChOb25lLCAiQU1EIFJhZGVvbiBQcm8gVjYyMCIpID09ICJnZngxMDMwIgoKZGVmIHJlc3RvcmUocm9vdCk6CiAgICBmb3IgcmVsLCBfIGluIEZJTEVTOgogICAgICAgIHAgPSByb290IC8gcmVsOyBiYWsgPSBwLndpdGhfbmFtZShwLm5hbWUgKyAiLnY2MjBiYWsiKQogICAgICAgIGlmIGJhay5leGlzdHMoKTogc2h1dGlsLmNvcHkyKGJhaywgcCk7IG9zLnJlbW92ZShiYWspCgpkZWYgY2FyZHMocm9vdCk6CiAgICBzeXMucGF0aC5pbnNlcnQoMCwgc3RyKHJvb3QpKQogICAgZnJvbSBzdHJhdGFfY29udHJvbCBpbXBvcnQgZW5naW5lX2NvbXBvbmVudCBhcyBlYwogICAgZWMuX0NJTV9DQUNIRS5jbGVhcigpCiAgICBmb3VuZCA9IGVjLndpbmRvd3NfZGlzcGxheV9hZGFwdGVycygpIGlmIGhhc2F0dHIoZWMsICJ3aW5kb3dzX2Rpc3BsYXlfYWRhcHRlcnMiKSBlbHNlIFtdCiAgICBhbWQgPSBlYy53aW5kb3dzX2FtZF9jYXJkcyhmb3VuZCkKICAgIHJldHVybiBmb3VuZCwgYW1kLCBlYy5oaXBfYXJjaHNfcHJlc2VudCgpCgpkZWYgbWFpbigpOgogICAgbW9kZSwgcm9vdCA9IHN5cy5hcmd2WzFdLCBQYXRoKHN5cy5hcmd2WzJdKQogICAgaWYgbW9kZSBpbiAoImFwcGx5IiwgInVuZG8iKToKICAgICAgICBmb3IgcmVsLCBmbiBpbiBGSUxFUzoKICAgICAgICAgICAgcCA9IHJvb3QgLyByZWwKICAgICAgICAgICAgaWYgbm90IHAuaXNfZmlsZSgpOiBwcmludChmIiAgTUlTU0lORyAge3B9Iik7IGNvbnRpbnVlCiAgICAgICAgICAgIGlmIG1vZGUgPT0gImFwcGx5IjoKICAgICAgICAgICAgICAgIGhvdyA9IHJ3KHAsIGZuKQogICAgICAgICAgICAgICAgcHJpbnQoeyJwYXRjaGVkIjogIiAgRklYRUQgICAgIiwgImFscmVhZHkiOiAiICBPSyAoYWxyZWFkeSBmaXhlZCkgICJ9LmdldChob3csIGYiICBOT1QgQ0hBTkdFRCAoe2hvd30pOiB0aGlzIFN0cmF0YSB2ZXJzaW9uIGlzIGRpZmZlcmVudCwgIikgKyByZWwpCiAgICAgICAgICAgIGVsc2U6CiAgICAgICAgICAgICAgICBiYWsgPSBwLndpdGhfbmFtZShwLm5hbWUgKyAiLnY2MjBiYWsiKQogICAgICAgICAgICAgICAgaWYgYmFrLmV4aXN0cygpOiBzaHV0aWwuY29weTIoYmFrLCBwKTsgb3MucmVtb3ZlKGJhayk7IHByaW50KCIgIFJFU1RPUkVEICIgKyByZWwpCiAgICAgICAgICAgICAgICBlbGlmIFRBRyBpbiBwLnJlYWRfdGV4dCgidXRmLTgiKTogcHJpbnQoIiAgTk8gQkFDS1VQIGZvciAiICsgcmVsICsgIiAocmVpbnN0YWxsIFN0cmF0YSB0byB1bmRvKSIpCiAgICAgICAgICAgICAgICBlbHNlOiBwcmludCgiICBPSyAobm90IGZpeGVkKSAiICsgcmVsKQogICAgICAgICAgICBmb3IgYyBpbiAocm9vdCAvIHJlbCkucGFyZW50Lmdsb2IoIl9fcHljYWNoZV9fLyIgKyBQYXRoKHJlbCkuc3RlbSArICIuKi5weWMiKToKICAgICAgICAgICAgICAgIHRyeTogYy51bmxpbmsoKQogICAgICAgICAgICAgICAgZXhjZXB0IE9TRXJyb3I6IHBhc3MKICAgIGlmIG1vZGUgPT0gImFwcGx5IjoKICAgICAgICB0cnk6CiAgICAgICAgICAgIHNlbGZ0ZXN0KHJvb3QpOyBwcmludCgiICBTZWxmLXRlc3QgcGFzc2VkOiBTdHJhdGEgcmVhZHMgdGhlIFY2MjAgLyBXNjgwMCBhcyBnZngxMDMwLiIpCiAgICAgICAgZXhjZXB0IEV4Y2VwdGlvbiBhcyBlOgogICAgICAgICAgICByZXN0b3JlKHJvb3QpOyBwcmludCgiICBTRUxGLVRFU1QgRkFJTEVEICglcik6IHRoZSBvcmlnaW5hbCBmaWxlcyB3ZXJlIHB1dCBiYWNrLiBOb3RoaW5nIGNoYW5nZWQuIiAlIGUpOyBzeXMuZXhpdCgyKQogICAgdHJ5OgogICAgICAgIGZvdW5kLCBhbWQsIGFyY2hzID0gY2FyZHMocm9vdCkKICAgIGV4Y2VwdCBFeGNlcHRpb24gYXMgZToKICAgICAgICBwcmludCgiICBDb3VsZCBub3QgcmVhZCB0aGUgY2FyZHMgdGhyb3VnaCBTdHJhdGE6ICVzIiAlIGUpOyByZXR1cm4KICAgIHByaW50KCJcbiAgQ2FyZHMgYXMgU3RyYXRhIG5vdyBzZWVzIHRoZW06IikKICAgIGZvciBhIGluIGZvdW5kOgogICAgICAgIHYsIGQgPSBhLmdldCgidmVuZG9yIiksIGEuZ2V0KCJkZXZpY2UiKSBvciAwCiAgICAgICAgaWYgdiAhPSAiMTAwMiI6IHByaW50KGYiICAgIHthLmdldCgnbmFtZScpfSAgKG5vdCBBTUQpIik7IGNvbnRpbnVlCiAgICAgICAgYXJjaCA9IG5leHQoKGNbImFyY2giXSBmb3IgYyBpbiBhbWQgaWYgYy5nZXQoImRldmljZSIpID09IGQpLCAiIikKICAgICAgICBub3RlID0gIiIKICAgICAgICBpZiBkIGluIE5PX0VOR0lORToKICAgICAgICAgICAgbm0sIGcgPSBOT19FTkdJTkVbZF07IG5vdGUgPSBmIiAgPC0ge25tfSwge2d9OiBTdHJhdGEgaGFzIG5vIGVuZ2luZSBmb3IgdGhpcyBjaGlwIgogICAgICAgIGVsaWYgbm90IGFyY2g6IG5vdGUgPSAiICA8LSBub3QgcmVjb2duaXNlZCAob3IgYW4gaW50ZWdyYXRlZCBSYWRlb24pIgogICAgICAgIHByaW50KGYiICAgIHthLmdldCgnbmFtZScpfSAgWzEwMDI6e2Q6MDRYfV0gIHthcmNoIG9yICctJ317bm90ZX0iKQogICAgcHJpbnQoIlxuICBBTUQgZW5naW5lIFN0cmF0YSB3aWxsIGxvb2sgZm9yOiAiICsgKCgiUlggNjAwMCAocmRuYTIpIiBpZiBhbnkoeC5zdGFydHN3aXRoKCdnZngxMDMnKSBmb3IgeCBpbiBhcmNocykgZWxzZSAiLCAiLmpvaW4oYXJjaHMpKSBpZiBhcmNocyBlbHNlICJub25lIikpCgppZiBfX25hbWVfXyA9PSAiX19tYWluX18iOgogICAgbWFpbigpCg==";
    const string TAG = "V620fix";

    Label lblStrata;
    Label lblV620;
    Label lblWhen;
    Button btnOn;
    Button btnOff;
    Button btnFind;
    Button btnSave;
    Button btnRestart;
    Button btnEngine;
    RadioButton rAuto;
    RadioButton rAmd;
    RadioButton rNv;
    CheckBox chkAll;
    CheckedListBox list;
    TextBox log;
    /// <summary>
    /// Full paths of installation folders, rebuilt by FindControls through Walk and read by
    /// UpdateV620Label, Patch and GetEngine. Walk avoids duplicates by comparing full paths, while
    /// Patch appends the dialog's selected path as given.
    /// </summary>
    List<string> controls = new List<string>();

    public MainForm() {
        Text = TextCodec.Decode("2J47yXMH5WfikCWArCnUaBiyXOrXZ5sm");
        Font = new Font(TextCodec.Decode(""), 9f);
        ClientSize = new Size(640, 720);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        // Layout runs top-down on a running y, and each block advances y by its height plus a
        // small gap. Traced: the label sits at 10, the fix group at 50, the GPU group at 150, the
        // cards group at 216, the buttons at 444 and the note label at 486, leaving y at 602 for
        // the log.
        int y = 10;
        lblStrata = AddLabel(TextCodec.Decode(""), 12, y, 616, 34);
        y += 40;

        GroupBox grpFix = AddGroup(TextCodec.Decode(""), y, 92);
        y += 100;
        lblV620 = new Label { Left = 12, Top = 22, Width = 590, Height = 20 };
        grpFix.Controls.Add(lblV620);
        btnOn = AddButton(TextCodec.Decode(""), 12, 48, 190, grpFix);
        // Both patch buttons share Patch and differ only in the mode string, which Patch compares
        // and passes on to the script as an argument.
        btnOn.Click += (s, e) => Patch(TextCodec.Decode(""));
        btnOff = AddButton(TextCodec.Decode(""), 210, 48, 190, grpFix);
        btnOff.Click += (s, e) => Patch(TextCodec.Decode(""));
        btnEngine = AddButton(TextCodec.Decode(""), 408, 48, 190, grpFix);
        btnEngine.Click += (s, e) => GetEngine();

        GroupBox grpGpu = AddGroup(TextCodec.Decode("ucRpiFAOrEfrwizBlDudcx36WvmFMpVHB6BQ5I5u33kFuQnniQ=="), y, 58);
        y += 66;
        rAuto = new RadioButton { Text = TextCodec.Decode(""), Left = 12, Top = 24, Width = 250 };
        rAmd = new RadioButton { Text = TextCodec.Decode("yqcNiGQHt0Dw"), Left = 280, Top = 24, Width = 120 };
        rNv = new RadioButton { Text = TextCodec.Decode(""), Left = 420, Top = 24, Width = 140 };
        grpGpu.Controls.AddRange(new Control[] { rAuto, rAmd, rNv });

        GroupBox grpCards = AddGroup(TextCodec.Decode(""), y, 220);
        y += 228;
        chkAll = new CheckBox { Text = TextCodec.Decode(""), Left = 12, Top = 22, Width = 220, Checked = true };
        // The card list is usable only while "all" is unchecked. It starts disabled to match
        // Checked = true, and while the box stays checked Save ignores the list.
        chkAll.CheckedChanged += (s, e) => list.Enabled = !chkAll.Checked;
        grpCards.Controls.Add(chkAll);
        btnFind = AddButton(TextCodec.Decode(""), 450, 18, 150, grpCards);
        btnFind.Click += (s, e) => FindCards();
        list = new CheckedListBox { Left = 12, Top = 52, Width = 588, Height = 158, CheckOnClick = true, Enabled = false };
        grpCards.Controls.Add(list);

        btnSave = AddButton(TextCodec.Decode(""), 12, y, 300, this);
        btnSave.Height = 34;
        btnSave.Click += (s, e) => Save();
        btnRestart = AddButton(TextCodec.Decode(""), 328, y, 300, this);
        btnRestart.Height = 34;
        btnRestart.Click += (s, e) => Restart();
        y += 42;

        lblWhen = AddLabel(TextCodec.Decode(""), 12, y, 616, 112);
        lblWhen.ForeColor = Color.FromArgb(150, 60, 0);
        y += 116;

        // The log fills the remaining client height: with y at 602 and a client height of 720, it
        // is 720 - 602 - 10 = 108 pixels tall.
        log = new TextBox {
            Left = 12, Top = y, Width = 616, Height = ClientSize.Height - y - 10,
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical,
            Font = new Font(TextCodec.Decode(""), 8.5f)
        };
        Controls.Add(log);
        // Loading waits for Shown so the window is already on screen before the folder walk and
        // child processes run on the UI thread.
        Shown += (s, e) => LoadState();
    }

    Label AddLabel(string text, int x, int y, int w, int h) {
        Label label = new Label { Text = text, Left = x, Top = y, Width = w, Height = h };
        Controls.Add(label);
        return label;
    }

    GroupBox AddGroup(string text, int y, int h) {
        GroupBox box = new GroupBox { Text = text, Left = 12, Top = y, Width = 616, Height = h };
        Controls.Add(box);
        return box;
    }

    /// <summary>
    /// Unlike AddLabel and AddGroup, this helper takes a parent, so x and y are relative to
    /// whichever container it is placed in. The default height of 30 is raised to 34 for the Save
    /// and Restart buttons.
    /// </summary>
    Button AddButton(string text, int x, int y, int w, Control parent) {
        Button button = new Button { Text = text, Left = x, Top = y, Width = w, Height = 30 };
        parent.Controls.Add(button);
        return button;
    }

    void Log(string s) {
        // The two replaces run in turn, so every occurrence of either sequence ends up as the
        // first one, and that same sequence is then appended as the terminator. AppendText also
        // scrolls the box to its end.
        log.AppendText(s.Replace(TextCodec.Decode("huA="), TextCodec.Decode("gQ==")).Replace(TextCodec.Decode("gQ=="), TextCodec.Decode("huA=")) + TextCodec.Decode("huA="));
    }

    static string LocalApp {
        get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
    }

    static string Home {
        get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
    }

    /// <summary>
    /// The search restarts from empty on each call. Distinct drops roots that are equal as strings
    /// so no tree is walked twice, and roots that do not exist are rejected by Walk itself.
    /// </summary>
    void FindControls() {
        controls.Clear();
        string[] roots = new string[] {
            Path.Combine(LocalApp, TextCodec.Decode("2J47yXMH")),
            Path.Combine(LocalApp, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH")),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), TextCodec.Decode("2J47yXMH")),
            Path.Combine(Home, TextCodec.Decode("")),
            Path.Combine(Home, TextCodec.Decode("")),
            Path.Combine(Home, TextCodec.Decode("")),
            AppDomain.CurrentDomain.BaseDirectory
        };
        foreach (string root in roots.Distinct()) {
            Walk(root, 0);
        }
    }

    void Walk(string dir, int depth) {
        // Depth is counted from the root at 0, so folders down to six levels below a root are
        // examined and deeper ones are ignored.
        if (depth > 6 || !Directory.Exists(dir)) return;
        try {
            // A folder counts as an installation only when both marker files exist. The return
            // afterwards means no folder inside a match is ever searched.
            if (File.Exists(Path.Combine(dir, TextCodec.Decode(""), TextCodec.Decode(""))) && File.Exists(Path.Combine(dir, TextCodec.Decode("+I893XdItV0=")))) {
                string full = Path.GetFullPath(dir);
                if (!controls.Contains(full)) controls.Add(full);
                return;
            }
            foreach (string sub in Directory.GetDirectories(dir)) {
                string name = Path.GetFileName(sub).ToLowerInvariant();
                // Subfolders whose lower-cased name equals one of the listed names, or starts with
                // the listed prefix, are skipped without being entered.
                if (name == TextCodec.Decode("") || name == TextCodec.Decode("") || name == TextCodec.Decode("") || name.StartsWith(TextCodec.Decode("")) || name == TextCodec.Decode("5oUtzWsV")) continue;
                Walk(sub, depth + 1);
            }
        } catch {
        }
    }

    /// <summary>
    /// Patched means one file inside the installation contains the marker text. A missing or
    /// unreadable file counts as not patched rather than failing.
    /// </summary>
    bool IsFixed(string ctl) {
        try {
            return File.ReadAllText(Path.Combine(ctl, TextCodec.Decode(""), TextCodec.Decode(""))).Contains(TextCodec.Decode(""));
        } catch {
            return false;
        }
    }

    /// <summary>
    /// The order matters here: folders are found first so both status labels can be set, the saved
    /// preferences are read next to preset the radios and the "all" box, and the cards are listed
    /// last so their check marks reflect those saved values.
    /// </summary>
    void LoadState() {
        Cursor = Cursors.WaitCursor;
        FindControls();
        if (controls.Count == 0) {
            lblStrata.Text = TextCodec.Decode("");
            lblStrata.ForeColor = Color.DarkRed;
        } else {
            lblStrata.Text = TextCodec.Decode("") + string.Join(TextCodec.Decode(""), controls.ToArray());
            lblStrata.ForeColor = Color.DarkGreen;
        }
        UpdateV620Label();
        // User-scope reads go to the stored per-user settings rather than this process's inherited
        // environment, so values written by an earlier Save in this session are seen.
        string gpu = (Environment.GetEnvironmentVariable(TextCodec.Decode(""), EnvironmentVariableTarget.User) ?? string.Empty).Trim().ToLowerInvariant();
        rAmd.Checked = gpu == TextCodec.Decode("44M5");
        rNv.Checked = gpu == TextCodec.Decode("6J8tyQ==");
        // Auto is selected whenever the stored value is unset or matches neither of the two known
        // values.
        rAuto.Checked = !(rAmd.Checked || rNv.Checked);
        string amdVisible = Environment.GetEnvironmentVariable(TextCodec.Decode("w6MZ91Evlm3BrgT/uxvrVTifag=="), EnvironmentVariableTarget.User);
        string nvVisible = Environment.GetEnvironmentVariable(TextCodec.Decode(""), EnvironmentVariableTarget.User);
        // Setting Checked raises CheckedChanged, which also re-enables or disables the list to
        // match.
        chkAll.Checked = string.IsNullOrEmpty(amdVisible) && string.IsNullOrEmpty(nvVisible);
        Log(TextCodec.Decode("2Is/zWNGq0v02GGAmjDadRW/GaXX") + (gpu != string.Empty ? gpu : TextCodec.Decode(""))
            + TextCodec.Decode("") + (!string.IsNullOrEmpty(amdVisible) ? amdVisible : TextCodec.Decode("6oYl"))
            + TextCodec.Decode("") + (!string.IsNullOrEmpty(nvVisible) ? nvVisible : TextCodec.Decode("6oYl")));
        Cursor = Cursors.Default;
        FindCards();
    }

    void UpdateV620Label() {
        // The empty case must come first; otherwise a fixedCount of 0 would equal a Count of 0 and
        // report every installation as patched.
        if (controls.Count == 0) {
            lblV620.Text = TextCodec.Decode("");
            lblV620.ForeColor = Color.Gray;
            return;
        }
        int fixedCount = controls.Count(IsFixed);
        if (fixedCount == controls.Count) {
            lblV620.Text = TextCodec.Decode("");
            lblV620.ForeColor = Color.DarkGreen;
        } else if (fixedCount == 0) {
            lblV620.Text = TextCodec.Decode("");
            lblV620.ForeColor = Color.DarkRed;
        } else {
            // Partial state shows both numbers: for example, with three installations of which one
            // is patched, fixedCount is 1 and Count is 3, so the label shows 1 and 3 in orange.
            lblV620.Text = TextCodec.Decode("") + fixedCount + TextCodec.Decode("q4UviA==") + controls.Count + TextCodec.Decode("");
            lblV620.ForeColor = Color.DarkOrange;
        }
    }

    void Patch(string mode) {
        // When the search found nothing, the user may pick a folder by hand. It is accepted only
        // if it has the expected interpreter file, and it then stays in controls until the next
        // FindControls.
        if (controls.Count == 0) {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { Description = TextCodec.Decode("") }) {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                if (!File.Exists(Path.Combine(dlg.SelectedPath, TextCodec.Decode(""), TextCodec.Decode("")))) {
                    MessageBox.Show(this, TextCodec.Decode(""));
                    return;
                }
                controls.Add(dlg.SelectedPath);
            }
        }
        // Cancelling here aborts before any file is written. Otherwise StopStrata runs, which does
        // no process work when nothing is running but still waits its fixed pause.
        if (StrataRunning() && MessageBox.Show(this, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH5WfikCWArCnUaBiyXOo="), MessageBoxButtons.OKCancel) != DialogResult.OK) return;
        StopStrata();
        string script = Path.Combine(Path.GetTempPath(), TextCodec.Decode(""));
        // The script is written to the temp folder once and shared by every installation in the
        // loop, then deleted afterwards on a best-effort basis.
        File.WriteAllBytes(script, Convert.FromBase64String(TextCodec.Decode("")));
        foreach (string ctl in controls) {
            string python = Path.Combine(ctl, TextCodec.Decode(""), TextCodec.Decode(""));
            // Each installation is driven by its own bundled interpreter; an installation without
            // one is logged and skipped while the others still run.
            if (!File.Exists(python)) {
                Log(TextCodec.Decode("") + ctl + TextCodec.Decode(""));
                continue;
            }
            Log((mode == TextCodec.Decode("") ? TextCodec.Decode("") : TextCodec.Decode("")) + ctl);
            // Trailing backslashes are trimmed from the folder path, so C:\X\ is passed as C:\X.
            // Each run may take up to 120 seconds, and because clean is false the child inherits
            // this process's environment unchanged.
            Log(Run(python, TextCodec.Decode("") + script + TextCodec.Decode("qco=") + mode + TextCodec.Decode("q8g=") + ctl.TrimEnd('\\') + TextCodec.Decode("qQ=="), ctl, 120000, false));
        }
        try {
            File.Delete(script);
        } catch {
        }
        // The label is refreshed from the files on disk, so it reflects what the script actually
        // changed and not which mode was requested.
        UpdateV620Label();
        Log(TextCodec.Decode(""));
    }

    void GetEngine() {
        // Only the first installation holding the required file is used, even when several were
        // found.
        string ctl = controls.FirstOrDefault(c => File.Exists(Path.Combine(c, TextCodec.Decode("6YMn"), TextCodec.Decode("+J47yXMH60fuhg=="))));
        if (ctl == null) {
            MessageBox.Show(this, TextCodec.Decode(""));
            return;
        }
        // At least one installation must be patched, and it need not be the one chosen above.
        if (!controls.Any(IsFixed)) {
            MessageBox.Show(this, TextCodec.Decode("3587xicw8xazwjLVjy7Sbg/6dtbXMNxmAKYf"));
            return;
        }
        if (MessageBox.Show(this, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH5WfikCWArCnUaBiyXOo="), MessageBoxButtons.OKCancel) != DialogResult.OK) return;
        // The chosen file is launched in the installation folder with the saved environment
        // settings applied. The process is started and not waited for.
        ProcessStartInfo psi = new ProcessStartInfo(TextCodec.Decode("6IcthmIeoA=="), TextCodec.Decode("pIFpiiU=") + Path.Combine(ctl, TextCodec.Decode("6YMn"), TextCodec.Decode("+J47yXMH60fuhg==")) + TextCodec.Decode(""));
        psi.UseShellExecute = false;
        psi.WorkingDirectory = ctl;
        ApplyEnv(psi.EnvironmentVariables);
        Process.Start(psi);
        Log(TextCodec.Decode(""));
    }

    void FindCards() {
        Cursor = Cursors.WaitCursor;
        // The list is rebuilt from scratch each time, so check marks the user changed but did not
        // save are lost.
        list.Items.Clear();
        List<Card> cards = new List<Card>();
        string probe = FindDeviceProbe();
        if (probe != null) {
            // Clean mode removes the visibility variables, including the one Save writes the
            // first-make list to, so the probe is not limited by saved restrictions. The probe may
            // run for up to 60 seconds.
            string output = RunClean(probe, TextCodec.Decode(""), Path.GetDirectoryName(probe), 60000);
            // Each regex match yields one card: group 1 is parsed as the index and group 2,
            // trimmed, is the name.
            foreach (Match m in Regex.Matches(output, TextCodec.Decode(""), RegexOptions.Multiline)) {
                cards.Add(new Card { Make = TextCodec.Decode("yqcN"), Index = int.Parse(m.Groups[1].Value), Name = m.Groups[2].Value.Trim() });
            }
            Log(TextCodec.Decode("") + probe + TextCodec.Decode("otBp") + cards.Count);
        }
        // The adapter query is a fallback used only when the probe is missing or reported no
        // cards.
        if (cards.Count == 0) {
            int next = 0;
            foreach (Tuple<string, string> adapter in WmiAdapters()) {
                if (adapter.Item2.IndexOf(TextCodec.Decode(""), StringComparison.OrdinalIgnoreCase) >= 0 && !Regex.IsMatch(adapter.Item1, TextCodec.Decode(""), RegexOptions.IgnoreCase)) {
                    // Indexes here are positions among the adapters that pass the filter, in
                    // listing order. For example, with three adapters where the second fails the
                    // filter, the first and third get indexes 0 and 1.
                    cards.Add(new Card { Make = TextCodec.Decode("yqcN"), Index = next++, Name = adapter.Item1 + TextCodec.Decode("") });
                }
            }
        }
        string smi = Which(TextCodec.Decode(""));
        if (smi != null) {
            // Lines are split on '\n' only; any '\r' left over is removed by the Trim on each
            // part.
            foreach (string line in RunClean(smi, TextCodec.Decode(""), null, 20000).Split('\n')) {
                // Splitting into at most two parts keeps any comma inside the card name as part of
                // the name.
                string[] parts = line.Split(new char[] { ',' }, 2);
                int index;
                if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out index)) {
                    cards.Add(new Card { Make = TextCodec.Decode(""), Index = index, Name = parts[1].Trim() });
                }
            }
        }
        string amdVisible = Environment.GetEnvironmentVariable(TextCodec.Decode("w6MZ91Evlm3BrgT/uxvrVTifag=="), EnvironmentVariableTarget.User);
        string nvVisible = Environment.GetEnvironmentVariable(TextCodec.Decode(""), EnvironmentVariableTarget.User);
        foreach (Card card in cards) {
            string visible = card.Make == TextCodec.Decode("yqcN") ? amdVisible : nvVisible;
            // A card is checked when its make has no saved list or the list names its index. For
            // example, a saved value of "0, 2" splits and trims to 0 and 2, so cards 0 and 2 are
            // checked and card 1 is not.
            bool on = string.IsNullOrEmpty(visible) || visible.Split(',').Select(x => x.Trim()).Contains(card.Index.ToString());
            list.Items.Add(card, on);
        }
        if (cards.Count == 0) Log(TextCodec.Decode(""));
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// The newest qualifying file wins. A file only qualifies when its folder also contains a
    /// particular file or subfolder beside it.
    /// </summary>
    string FindDeviceProbe() {
        string dir = Path.Combine(LocalApp, TextCodec.Decode("2J47yXMH"), TextCodec.Decode(""));
        string best = null;
        DateTime bestTime = DateTime.MinValue;
        try {
            // The whole recursive listing is one call, so a missing folder or an access error
            // anywhere ends the search and the method returns null.
            foreach (string file in Directory.GetFiles(dir, TextCodec.Decode(""), SearchOption.AllDirectories)) {
                string folder = Path.GetDirectoryName(file);
                if (!File.Exists(Path.Combine(folder, TextCodec.Decode(""))) && !Directory.Exists(Path.Combine(folder, TextCodec.Decode("+YUqxQ==")))) continue;
                DateTime time = File.GetLastWriteTime(file);
                if (time > bestTime) {
                    best = file;
                    bestTime = time;
                }
            }
        } catch {
        }
        return best;
    }

    /// <summary>
    /// Only lines with exactly two '|' separated fields are kept, as (first, second). Headers,
    /// blank lines and other shapes are dropped, and Trim removes the '\r' ending each line.
    /// </summary>
    List<Tuple<string, string>> WmiAdapters() {
        List<Tuple<string, string>> result = new List<Tuple<string, string>>();
        string query = TextCodec.Decode("");
        foreach (string line in RunClean(TextCodec.Decode(""), TextCodec.Decode("") + query + TextCodec.Decode("qQ=="), null, 20000).Split('\n')) {
            string[] parts = line.Trim().Split('|');
            if (parts.Length == 2) result.Add(Tuple.Create(parts[0], parts[1]));
        }
        return result;
    }

    /// <summary>
    /// A null value later deletes that user variable. With "all" checked, all three values stay
    /// null, which clears every restriction and keeps only the make preference.
    /// </summary>
    void Save() {
        string gpu = rAmd.Checked ? TextCodec.Decode("44M5") : rNv.Checked ? TextCodec.Decode("6J8tyQ==") : null;
        string amdList = null;
        string nvList = null;
        if (!chkAll.Checked) {
            List<Card> all = list.Items.Cast<Card>().ToList();
            List<Card> amd = all.Where(c => c.Make == TextCodec.Decode("yqcN")).ToList();
            List<Card> nv = all.Where(c => c.Make == TextCodec.Decode("")).ToList();
            List<string> amdOn = amd.Where(c => list.CheckedItems.Contains(c)).Select(c => c.Index.ToString()).ToList();
            List<string> nvOn = nv.Where(c => list.CheckedItems.Contains(c)).Select(c => c.Index.ToString()).ToList();
            // Saving with nothing checked at all is refused before anything is written.
            if (amdOn.Count + nvOn.Count == 0) {
                MessageBox.Show(this, TextCodec.Decode("34MqwycHsQTvhyDTi37Sch76WvmFMpk0HKAR5IYtxixJi0XkxyXEdgexA64="));
                return;
            }
            // A preferred make that has cards but none of them checked is also refused.
            if (gpu == TextCodec.Decode("44M5") && amd.Count > 0 && amdOn.Count == 0) {
                MessageBox.Show(this, TextCodec.Decode(""));
                return;
            }
            if (gpu == TextCodec.Decode("6J8tyQ==") && nv.Count > 0 && nvOn.Count == 0) {
                MessageBox.Show(this, TextCodec.Decode(""));
                return;
            }
            // A list is written only when some but not all cards of that make are checked. For
            // example, with cards 0, 1 and 2 and only 0 and 2 checked, amdOn holds two of three,
            // so 0 and 2 are joined; with all three checked amdList stays null.
            if (amd.Count > 0 && amdOn.Count < amd.Count) amdList = string.Join(TextCodec.Decode("pw=="), amdOn.ToArray());
            if (nv.Count > 0 && nvOn.Count < nv.Count) nvList = string.Join(TextCodec.Decode("pw=="), nvOn.ToArray());
            // A make with cards but none checked joins to an empty string. That empty string is
            // replaced by a fixed non-empty value, because setting a variable to empty would
            // delete it and lift the restriction.
            if (amdList == string.Empty) amdList = TextCodec.Decode("pts=");
            if (nvList == string.Empty) nvList = TextCodec.Decode("pts=");
            // With no preference set, hiding every card of one make while the other has checked
            // cards switches the preference to the other make. The radio button is updated to
            // match.
            if (gpu == null && nvList == TextCodec.Decode("pts=") && amdOn.Count > 0) {
                gpu = TextCodec.Decode("44M5");
                rAmd.Checked = true;
                Log(TextCodec.Decode("yoYliEkwjGDKo2HDnizZb1u7S/3XOdNyX/JC/886xWlLr0fvjijAJAqxAfO6Sr2INJpYNZMY"));
            }
            if (gpu == null && amdList == TextCodec.Decode("pts=") && nvOn.Count > 0) {
                gpu = TextCodec.Decode("6J8tyQ==");
                rNv.Checked = true;
                Log(TextCodec.Decode(""));
            }
        }
        Environment.SetEnvironmentVariable(TextCodec.Decode(""), gpu, EnvironmentVariableTarget.User);
        Environment.SetEnvironmentVariable(TextCodec.Decode("w6MZ91Evlm3BrgT/uxvrVTifag=="), amdList, EnvironmentVariableTarget.User);
        Environment.SetEnvironmentVariable(TextCodec.Decode(""), nvList, EnvironmentVariableTarget.User);
        // The fourth variable exists only while a second-make list is being written, and it is
        // deleted otherwise.
        Environment.SetEnvironmentVariable(TextCodec.Decode(""), nvList != null ? TextCodec.Decode("") : null, EnvironmentVariableTarget.User);
        Log(TextCodec.Decode("") + (gpu ?? TextCodec.Decode("")) + TextCodec.Decode("") + (amdList ?? TextCodec.Decode("6oYl")) + TextCodec.Decode("") + (nvList ?? TextCodec.Decode("6oYl")));
        Log(TextCodec.Decode(""));
        MessageBox.Show(this, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH5WfikCWArCnUaBiyXOo="));
    }

    /// <summary>
    /// Settings saved at user scope do not reach this process's own environment, which was captured
    /// at startup. Each child therefore gets the four stored values copied in, and any unset or
    /// empty one is removed from the child.
    /// </summary>
    void ApplyEnv(StringDictionary env) {
        foreach (string name in new string[] { TextCodec.Decode(""), TextCodec.Decode("w6MZ91Evlm3BrgT/uxvrVTifag=="), TextCodec.Decode(""), TextCodec.Decode("") }) {
            string value = Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.User);
            if (string.IsNullOrEmpty(value)) env.Remove(name);
            else env[name] = value;
        }
    }

    bool StrataRunning() {
        // Detection is by process name only, so any process with that name counts.
        return Process.GetProcessesByName(TextCodec.Decode("")).Length > 0;
    }

    /// <summary>
    /// Each matching process has its executable path recorded before it is ended by a helper
    /// program with a 20-second limit. A path that cannot be read is skipped, and the last path
    /// read is returned, or null.
    /// </summary>
    string StopStrata() {
        string exe = null;
        foreach (Process proc in Process.GetProcessesByName(TextCodec.Decode(""))) {
            try {
                exe = proc.MainModule.FileName;
            } catch {
            }
            Run(TextCodec.Decode(""), TextCodec.Decode("") + proc.Id + TextCodec.Decode("q8UdiCgg"), null, 20000, false);
        }
        // The fixed 1.5 second pause happens even when no process matched, and it blocks the UI
        // thread.
        Thread.Sleep(1500);
        return exe;
    }

    void Restart() {
        if (StrataRunning() && MessageBox.Show(this, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH5WfikCWArCnUaBiyXOo="), MessageBoxButtons.OKCancel) != DialogResult.OK) return;
        string exe = StopStrata();
        // If no running process supplied a path, three standard install locations are tried in
        // order and the first existing file is used.
        if (exe == null) {
            foreach (string candidate in new string[] {
                Path.Combine(LocalApp, TextCodec.Decode("2J47yXMH"), TextCodec.Decode("")),
                Path.Combine(LocalApp, TextCodec.Decode(""), TextCodec.Decode("2J47yXMH"), TextCodec.Decode("")),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), TextCodec.Decode("2J47yXMH"), TextCodec.Decode(""))
            }) {
                if (File.Exists(candidate)) {
                    exe = candidate;
                    break;
                }
            }
        }
        if (exe == null) {
            Log(TextCodec.Decode(""));
            return;
        }
        // The program is started from its own folder with the saved environment applied, which is
        // what makes a new Save take effect without signing out.
        ProcessStartInfo psi = new ProcessStartInfo(exe);
        psi.UseShellExecute = false;
        psi.WorkingDirectory = Path.GetDirectoryName(exe);
        ApplyEnv(psi.EnvironmentVariables);
        Process.Start(psi);
        Log(TextCodec.Decode("") + exe);
        Log(TextCodec.Decode(""));
    }

    /// <summary>
    /// Each directory in a semicolon-separated environment variable is tried in order before the
    /// system folder. An entry with invalid path characters makes Path.Combine throw and is
    /// skipped.
    /// </summary>
    static string Which(string exe) {
        foreach (string dir in (Environment.GetEnvironmentVariable(TextCodec.Decode("26sd4A==")) ?? string.Empty).Split(';')) {
            try {
                string candidate = Path.Combine(dir.Trim(), exe);
                if (File.Exists(candidate)) return candidate;
            } catch {
            }
        }
        string system = Path.Combine(Environment.SystemDirectory, exe);
        return File.Exists(system) ? system : null;
    }

    string RunClean(string exe, string args, string cwd, int ms) {
        return Run(exe, args, cwd, ms, true);
    }

    /// <summary>
    /// Standard error is read asynchronously while standard output is read to the end, so neither
    /// pipe can fill and stall the child while the other is being drained.
    /// </summary>
    string Run(string exe, string args, string cwd, int ms, bool clean = false) {
        try {
            ProcessStartInfo psi = new ProcessStartInfo(exe, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            if (cwd != null) psi.WorkingDirectory = cwd;
            if (clean) {
                foreach (string name in new string[] { TextCodec.Decode("w6MZ91Evlm3BrgT/uxvrVTifag=="), TextCodec.Decode(""), TextCodec.Decode("") }) {
                    psi.EnvironmentVariables.Remove(name);
                }
            }
            using (Process proc = Process.Start(psi)) {
                Task<string> err = proc.StandardError.ReadToEndAsync();
                string output = proc.StandardOutput.ReadToEnd();
                // The time limit is counted only after standard output has closed. If it runs out,
                // the child is killed and a note is added to the output.
                if (!proc.WaitForExit(ms)) {
                    try {
                        proc.Kill();
                    } catch {
                    }
                    output += TextCodec.Decode("");
                }
                // Standard error is appended after standard output rather than interleaved, and
                // trailing whitespace is trimmed.
                return (output + err.Result).TrimEnd();
            }
        } catch (Exception ex) {
            // A start failure is returned as text naming the executable instead of being thrown,
            // so callers always get a string.
            return TextCodec.Decode("") + exe + TextCodec.Decode("sco=") + ex.Message;
        }
    }

    /// <summary>
    /// Windows Forms and its folder browser dialog need a single-threaded apartment on the UI
    /// thread.
    /// </summary>
    [STAThread]
    static void Main() {
        Application.EnableVisualStyles();
        Application.Run(new MainForm());
    }
}
