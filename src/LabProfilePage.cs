/*
 * Edits the shared laboratory profile at Shell.App.Book.Profile. Reload builds the form once, on a
 * grid computed from the body width, then Fill copies the profile into it. Text boxes reach the
 * profile only when Save runs: it trims every value, refuses a blank name, then calls
 * Shell.App.Save and refreshes the shell. Picture paths are different. Choosing or removing a logo
 * or signature writes its path to the profile at once, without calling Shell.App.Save. Previews
 * come from ReportContentFactory.LoadImage, both in Fill and when a file is picked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DorlaNor
{
    /// <summary>
    /// Where the letterhead comes from. Every printed report carries whatever is set here.
    /// </summary>
    public class LabProfilePage : PageBase
    {
        /// <summary>
        /// Every control field stays null until the first Reload, and _name being non-null is the
        /// sign that the page has been built.
        /// </summary>
        private PaddedBox _name, _address, _city, _state, _pin, _country;
        private PaddedBox _mobile, _telephone, _email, _website;
        private PaddedBox _tax, _reg, _licence, _nabl;
        private PaddedBox _ownerName, _ownerDegree;
        private PaddedBox _pathologistName, _pathologistQual, _pathologistReg;
        private PaddedBox _slogan, _footer, _disclaimer;
        private Label _logoName, _signName;
        private PictureBox _logoPreview, _signPreview;

        /// <summary>
        /// The constructor only registers the save action. The controls are built later in Reload,
        /// because their layout depends on Body's width.
        /// </summary>
        public LabProfilePage(MainForm shell) : base(shell, "Laboratory", "The letterhead every report carries")
        {
            Button save = Theme.PrimaryButton("Save laboratory profile");
            save.Click += delegate { Save(); };
            AddAction(save);
        }

        public override void Reload()
        {
            // A second Reload returns here without calling Fill, so the boxes keep whatever they
            // already show, including unsaved edits, and are not re-read from the profile.
            if (_name != null) return;

            // The card is the body width less 52, but never narrower than 900. For example, a body
            // 1000 wide gives cardW 948 and inner 912.
            int cardW = Body.ClientSize.Width - 52;
            if (cardW < 900) cardW = 900;
            int inner = cardW - 36;
            int gap = 18;
            // Four columns and three gaps share the inner width, with integer division dropping
            // any remainder. With inner 912: colW = (912 - 54) / 4 = 214 and wide = 446. A wide
            // field at 18 + wide + gap therefore starts exactly where the third column does.
            int colW = (inner - gap * 3) / 4;
            int wide = colW * 2 + gap;

            // The lab itself.
            Panel a = Card("THE LABORATORY", 0, 0, cardW, 300);
            // Rows sit 60 apart (44, 104, 164, 224), leaving room for Field's caption and the box
            // 20 below it.
            _name = Field(a, "Laboratory name", 18, 44, wide);
            _address = Field(a, "Address", 18 + wide + gap, 44, wide);

            _city = Field(a, "City", 18, 104, colW);
            _state = Field(a, "State", 18 + colW + gap, 104, colW);
            _pin = Field(a, "PIN", 18 + 2 * (colW + gap), 104, colW);
            _country = Field(a, "Country", 18 + 3 * (colW + gap), 104, colW);

            _mobile = Field(a, "Mobile", 18, 164, colW);
            _telephone = Field(a, "Telephone", 18 + colW + gap, 164, colW);
            _email = Field(a, "Email", 18 + 2 * (colW + gap), 164, colW);
            _website = Field(a, "Website", 18 + 3 * (colW + gap), 164, colW);

            _tax = Field(a, "Tax number", 18, 224, colW);
            _reg = Field(a, "Registration no.", 18 + colW + gap, 224, colW);
            _licence = Field(a, "Licence no.", 18 + 2 * (colW + gap), 224, colW);
            _nabl = Field(a, "NABL no.", 18 + 3 * (colW + gap), 224, colW);

            // The people in it.
            Panel b = Card("THE PEOPLE SIGNING IT", 0, 316, cardW, 250);
            _ownerName = Field(b, "Owner / proprietor", 18, 44, wide);
            _ownerDegree = Field(b, "Owner's qualification", 18 + wide + gap, 44, wide);
            _pathologistName = Field(b, "Pathologist", 18, 104, wide);
            _pathologistQual = Field(b, "Pathologist's qualification", 18 + wide + gap, 104, wide);
            _pathologistReg = Field(b, "Pathologist's registration", 18, 164, wide);
            _slogan = Field(b, "Tagline printed under the name", 18 + wide + gap, 164, wide);

            // The logo and the signature.
            Panel c = Card("PICTURES AND SMALL PRINT", 0, 582, cardW, 420);
            Label logoCap = Theme.Label("Logo (PNG or JPG)", Theme.Small, Theme.Muted);
            logoCap.Location = new Point(18, 44);
            c.Controls.Add(logoCap);
            // This first text is overwritten by Fill at the end of Reload, so both paths end up
            // shown the same way.
            _logoName = Theme.Label(ShortPath(Shell.App.Book.Profile.LogoPath), Theme.Small, Theme.Text);
            _logoName.Location = new Point(18, 62);
            _logoName.AutoSize = false;
            _logoName.Width = wide;
            c.Controls.Add(_logoName);
            Button chooseLogo = Theme.GhostButton("Choose logo…");
            chooseLogo.Location = new Point(18, 84);
            chooseLogo.Click += delegate { ChooseImage(true); };
            c.Controls.Add(chooseLogo);
            Button clearLogo = Theme.GhostButton("Remove");
            clearLogo.Location = new Point(148, 84);
            clearLogo.Width = 90;
            clearLogo.Click += delegate
            {
                // Removing clears the path on the profile immediately. No Save is needed for this,
                // and ShortPath shows an empty path as the same "(none)".
                Shell.App.Book.Profile.LogoPath = "";
                _logoName.Text = "(none)";
                _logoPreview.Image = null;
            };
            c.Controls.Add(clearLogo);

            _logoPreview = new PictureBox();
            _logoPreview.Location = new Point(18, 126);
            _logoPreview.Size = new Size(wide, 130);
            _logoPreview.SizeMode = PictureBoxSizeMode.Zoom;
            _logoPreview.BackColor = Theme.PaleSoft;
            _logoPreview.BorderStyle = BorderStyle.FixedSingle;
            c.Controls.Add(_logoPreview);

            Label signCap = Theme.Label("Signature (PNG with a transparent or white background)", Theme.Small, Theme.Muted);
            // The right-hand column starts at gap + wide + gap. That lines up with the wide fields
            // in the cards above only while gap equals the 18 margin.
            signCap.Location = new Point(gap + wide + gap, 44);
            c.Controls.Add(signCap);
            _signName = Theme.Label(ShortPath(Shell.App.Book.Profile.SignaturePath), Theme.Small, Theme.Text);
            _signName.Location = new Point(gap + wide + gap, 62);
            _signName.AutoSize = false;
            _signName.Width = wide;
            c.Controls.Add(_signName);
            Button chooseSign = Theme.GhostButton("Choose signature…");
            chooseSign.Location = new Point(gap + wide + gap, 84);
            chooseSign.Click += delegate { ChooseImage(false); };
            c.Controls.Add(chooseSign);
            Button clearSign = Theme.GhostButton("Remove");
            // The offset of 130 matches the logo's Remove button at 148, which is 18 + 130.
            clearSign.Location = new Point(gap + wide + gap + 130, 84);
            clearSign.Width = 90;
            clearSign.Click += delegate
            {
                Shell.App.Book.Profile.SignaturePath = "";
                _signName.Text = "(none)";
                _signPreview.Image = null;
            };
            c.Controls.Add(clearSign);

            _signPreview = new PictureBox();
            _signPreview.Location = new Point(gap + wide + gap, 126);
            _signPreview.Size = new Size(wide, 130);
            _signPreview.SizeMode = PictureBoxSizeMode.Zoom;
            _signPreview.BackColor = Theme.PaleSoft;
            _signPreview.BorderStyle = BorderStyle.FixedSingle;
            c.Controls.Add(_signPreview);

            _footer = Field(c, "Footer line ({date} becomes the report date)", 18, 276, wide);
            Label disc = Theme.Label("Disclaimer printed at the foot of every page", Theme.Small, Theme.Muted);
            disc.Location = new Point(gap + wide + gap, 276);
            c.Controls.Add(disc);
            // The disclaimer is built by hand rather than through Field because it needs Multiline
            // and a 72-high box. It keeps Field's spacing of the box 20 below its caption at 276.
            _disclaimer = new PaddedBox();
            _disclaimer.Location = new Point(gap + wide + gap, 296);
            _disclaimer.Size = new Size(wide, 72);
            _disclaimer.Multiline = true;
            c.Controls.Add(_disclaimer);

            Label note = Theme.Label("These pictures and the small print go on the printed sheet only. Nothing is uploaded anywhere.",
                                     Theme.Small, Theme.Muted);
            note.Location = new Point(18, 372);
            c.Controls.Add(note);

            // The height of 1020 covers the third card, which ends at 582 + 420 = 1002. The width
            // lets the body scroll sideways when the 900 minimum card is wider than the window.
            Body.AutoScrollMinSize = new Size(cardW, 1020);
            Fill();
        }

        /// <summary>Just the file name, so the screen doesn't wrap a long path across the card.</summary>
        private static string ShortPath(string path)
        {
            // Null and empty paths both show "(none)", the same text the Remove buttons set.
            if (string.IsNullOrEmpty(path)) return "(none)";
            return Path.GetFileName(path);
        }

        /// <summary>A caption and a box under it, at a given width.</summary>
        private PaddedBox Field(Control parent, string caption, int x, int y, int width)
        {
            Label label = Theme.Label(caption, Theme.Small, Theme.Muted);
            label.Location = new Point(x, y);
            parent.Controls.Add(label);
            PaddedBox box = new PaddedBox();
            box.Location = new Point(x, y + 20);
            box.Width = width;
            parent.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// This depends on every control already existing, so it is called only at the end of
        /// Reload's first build.
        /// </summary>
        private void Fill()
        {
            LabProfile p = Shell.App.Book.Profile;
            _name.Text = p.Name;
            _address.Text = p.Address;
            _city.Text = p.City;
            _state.Text = p.State;
            _pin.Text = p.Pin;
            _country.Text = p.Country;
            _mobile.Text = p.Mobile;
            _telephone.Text = p.Telephone;
            _email.Text = p.Email;
            _website.Text = p.Website;
            _tax.Text = p.TaxNumber;
            _reg.Text = p.RegNo;
            _licence.Text = p.Licence;
            _nabl.Text = p.Nabl;
            _slogan.Text = p.Slogan;
            _ownerName.Text = p.OwnerName;
            _ownerDegree.Text = p.OwnerDegree;
            _pathologistName.Text = p.PathologistName;
            _pathologistQual.Text = p.PathologistQualification;
            _pathologistReg.Text = p.PathologistRegNo;
            _footer.Text = p.Footer;
            _disclaimer.Text = p.Disclaimer;

            _logoName.Text = ShortPath(p.LogoPath);
            _signName.Text = ShortPath(p.SignaturePath);
            // LoadImage can return null, as ChooseImage checks, and in that case the preview is
            // simply left empty.
            _logoPreview.Image = ReportContentFactory.LoadImage(p.LogoPath);
            _signPreview.Image = ReportContentFactory.LoadImage(p.SignaturePath);
        }

        /// <summary>
        /// The flag picks which preview, label and profile path the chosen file goes to: true for
        /// the logo, false for the signature.
        /// </summary>
        private void ChooseImage(bool logo)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Picture (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
                // Cancelling the dialog leaves the profile and the screen as they were.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;

                // Check that it actually decodes before it's stored, so a wrong file shows up now.
                try
                {
                    Image picture = ReportContentFactory.LoadImage(dialog.FileName);
                    if (picture == null)
                    {
                        Msg.Warn("That file could not be read as a picture.");
                        return;
                    }
                    // The preview is replaced only after the file has decoded to a non-null image.
                    if (logo) _logoPreview.Image = picture;
                    else _signPreview.Image = picture;
                }
                catch (Exception e)
                {
                    // Any exception from loading is shown as a warning, and the stored path keeps
                    // its old value.
                    Msg.Warn(e.Message);
                    return;
                }

                // The path is written to the profile only when decoding succeeded. It takes effect
                // in the profile straight away, while the text boxes still wait for Save.
                if (logo)
                {
                    Shell.App.Book.Profile.LogoPath = dialog.FileName;
                    _logoName.Text = ShortPath(dialog.FileName);
                }
                else
                {
                    Shell.App.Book.Profile.SignaturePath = dialog.FileName;
                    _signName.Text = ShortPath(dialog.FileName);
                }
            }
        }

        private void Save()
        {
            LabProfile p = Shell.App.Book.Profile;
            // The check runs on the trimmed name, so a name of spaces alone is refused. On
            // refusal, focus goes to that box and nothing is written to the profile or to disk.
            if (_name.Text.Trim().Length == 0) { Msg.Warn("The laboratory needs a name - it is printed at the head of every report."); _name.Focus(); return; }
            // The name is trimmed again here, so the value stored matches the one the check above
            // accepted.
            p.Name = _name.Text.Trim();
            p.Address = _address.Text.Trim();
            p.City = _city.Text.Trim();
            p.State = _state.Text.Trim();
            p.Pin = _pin.Text.Trim();
            p.Country = _country.Text.Trim();
            p.Mobile = _mobile.Text.Trim();
            p.Telephone = _telephone.Text.Trim();
            p.Email = _email.Text.Trim();
            p.Website = _website.Text.Trim();
            p.TaxNumber = _tax.Text.Trim();
            p.RegNo = _reg.Text.Trim();
            p.Licence = _licence.Text.Trim();
            p.Nabl = _nabl.Text.Trim();
            p.Slogan = _slogan.Text.Trim();
            p.OwnerName = _ownerName.Text.Trim();
            p.OwnerDegree = _ownerDegree.Text.Trim();
            p.PathologistName = _pathologistName.Text.Trim();
            p.PathologistQualification = _pathologistQual.Text.Trim();
            p.PathologistRegNo = _pathologistReg.Text.Trim();
            p.Footer = _footer.Text.Trim();
            p.Disclaimer = _disclaimer.Text.Trim();

            // Shell.App.Save runs only after every field has been copied. A picture path chosen
            // earlier goes out in the same save.
            Shell.App.Save();
            Shell.RefreshCurrent();
            Shell.Toast("Laboratory profile saved.");
        }
    }
}
