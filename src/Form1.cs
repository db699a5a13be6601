/*
 * Installs a fixed list of plugin, shape and palette files, embedded as manifest resources in this
 * executable, into a Paint.NET installation, and deletes the files of any unchecked items. The
 * constructor builds a grouped checklist and hides quick-select links for categories that have no
 * items. It then runs the web update check, verifies the Paint.NET version found through the
 * registry, and either starts a silent install once the form is shown or pre-checks items whose
 * files are already on disk. Determine_DestDir maps each item's group header to a folder, and both
 * the pre-check and DoInstall use it, so the group name prefixes act as shared keys. StoreVersion,
 * kept in step with cbStoreVersion, chooses between the documents folder and the registry install
 * path for every later lookup.
 */
using System.Diagnostics;
using System.Net;
using System.Reflection;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

 namespace Install
{
	public class Form1 : Form
	{
		/// <summary>
		/// When empty, the constructor hides the Donate button; DonateButton_Click opens this
		/// address.
		/// </summary>
		private string DonateURL = "";

		private string AuthorName = "";

		/// <summary>
		/// Compared with the file version of PaintDotNet.exe; the constructor's version check runs
		/// only while this is above 0.0.
		/// </summary>
		private System.Version MinimumVersion = new System.Version("1.0");

		private string ThisPackVersion = "1.0";

		/// <summary>
		/// Text file read by GoCheckForUpdates; an empty value skips the update check entirely.
		/// </summary>
		private string WebUpdateFile = "";

		/// <summary>
		/// Key matched against the first semicolon-separated field of each line in the update file.
		/// </summary>
		private string ThisApplication = "1";

		/// <summary>
		/// Set only when the update file lists a version different from ThisPackVersion together
		/// with an absolute http or https address; DisplayUpdates offers the download only when
		/// this is non-empty.
		/// </summary>
		private string UpdateURL = "";

		/// <summary>
		/// Version text read from the matching update line, shown in the update prompt.
		/// </summary>
		private string UpdateVER = "";

		/// <summary>
		/// When true, the code skips the update check, the timing delays and the overwrite prompts,
		/// answering every overwrite as yes, and closes the form after installing.
		/// </summary>
		private bool SilentInstall;

		/// <summary>
		/// Install folder found by the constructor's version-check loop and read back inside that
		/// loop.
		/// </summary>
		private string PdnDir = "";

		/// <summary>
		/// Makes sure the missing-registry-key message appears only once, because PdnDirectory runs
		/// several times during one session.
		/// </summary>
		private bool DisplayedRegError;

		private string CopyrightYear = "";

		/// <summary>
		/// Each entry pairs the resource name to install ([0]) with the item file name it follows
		/// ([1]); InstallDependentFiles matches [1] case-insensitively.
		/// </summary>
		private List<string[]> DependentFiles = new List<string[]>();

		/// <summary>
		/// Mirrors cbStoreVersion. When true, paths come from the documents folder rather than the
		/// registry.
		/// </summary>
		private bool StoreVersion;

		public Form1(bool silent, bool license, bool plugins, bool filetypes, bool shapes, bool palettes, bool store)
		{
			// Must run first so that every control touched below already exists.
			this.InitializeComponent();
			this.SilentInstall = silent;
			this.StoreVersion = store;
			this.cbStoreVersion.Checked = store;
			ColumnHeader filenameColumn = new ColumnHeader
			{
				Text = "Filename",
				Width = -1
			};
			ColumnHeader descriptionColumn = new ColumnHeader
			{
				Text = "Description",
				Width = -1
			};
			this.PluginListView.Columns.AddRange(new ColumnHeader[]
			{
				filenameColumn,
				descriptionColumn
			});
			// Group header text is significant: later code lower-cases each item's group and tests
			// its prefix to decide where the item installs, so renaming a group changes its
			// destination.
			ListViewGroup adjustmentsGroup = new ListViewGroup("Adjustments");
			ListViewGroup effectsGroup = new ListViewGroup("Effects");
			ListViewGroup artisticGroup = new ListViewGroup("Effects - Artistic");
			ListViewGroup blursGroup = new ListViewGroup("Effects - Blurs");
			ListViewGroup distortGroup = new ListViewGroup("Effects - Distort");
			ListViewGroup noiseGroup = new ListViewGroup("Effects - Noise");
			ListViewGroup renderGroup = new ListViewGroup("Effects - Render");
			ListViewGroup photoGroup = new ListViewGroup("Effects - Photo");
			ListViewGroup stylizeGroup = new ListViewGroup("Effects - Stylize");
			ListViewGroup fileTypesGroup = new ListViewGroup("File Types");
			ListViewGroup lossyGroup = new ListViewGroup("File Types - Lossy");
			ListViewGroup losslessGroup = new ListViewGroup("File Types - Lossless");
			ListViewGroup palettesGroup = new ListViewGroup("Palettes");
			ListViewGroup shapesGroup = new ListViewGroup("Shapes");
			this.PluginListView.Groups.Add(adjustmentsGroup);
			this.PluginListView.Groups.Add(effectsGroup);
			this.PluginListView.Groups.Add(artisticGroup);
			this.PluginListView.Groups.Add(blursGroup);
			this.PluginListView.Groups.Add(distortGroup);
			this.PluginListView.Groups.Add(noiseGroup);
			this.PluginListView.Groups.Add(renderGroup);
			this.PluginListView.Groups.Add(photoGroup);
			this.PluginListView.Groups.Add(stylizeGroup);
			this.PluginListView.Groups.Add(fileTypesGroup);
			this.PluginListView.Groups.Add(lossyGroup);
			this.PluginListView.Groups.Add(losslessGroup);
			this.PluginListView.Groups.Add(palettesGroup);
			this.PluginListView.Groups.Add(shapesGroup);
			this.AuthorName = "ElvoZa";
			this.ThisPackVersion = "5.0";
			this.CopyrightYear = "2020";
			this.WebUpdateFile = "http://www.elvoza.example/versions.txt";
			this.ThisApplication = "4";
			this.DonateURL = "https://www.paypal.me/ElvoZa/5usd";
			// Built only after the author, version and year fields above are assigned, because it
			// reads them.
			this.MsgLabel.Text = this.AuthorName + " Plugin Pack\nversion " + this.ThisPackVersion + "\n\nCopyright © " + this.CopyrightYear + "\nall rights reserved.\n\n\n\n\nIf you find these plugins useful, please consider donating. Thanks!";
			this.MinimumVersion = new System.Version("4.200");
			// Column 0 is the file name, used both as the embedded resource suffix and as the
			// destination file name; column 1 is only a description.
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"1Club.xaml",
				"Playing card symbol Club"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"1Spade.xaml",
				"Playing card symbol Spade"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2Arr-Dbl.xaml",
				"Double arrow"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2Arr-Reload.xaml",
				"Reload arrow"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2Arr-Striped.xaml",
				"Striped arrow"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2Arr-Turn.xaml",
				"Turn arrow"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2New.xaml",
				"New and Improved! callout"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"2Ribbon.xaml",
				"Folded ribbon callout"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-ConeB.xaml",
				"3D Cone bottom"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-ConeT.xaml",
				"3D Cone top"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-Cube.xaml",
				"3D Cube (dice shape)"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-Cylinder.xaml",
				"3D Cylinder"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-Prism.xaml",
				"3D Triangular prism"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-Pyramid.xaml",
				"3D Pyramid"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-ShpereT.xaml",
				"3D Sphere top half"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"3D-SphereB.xaml",
				"3D Sphere bottom half"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4Application.xaml",
				"Business application"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4Document.xaml",
				"Business document"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4Folder.xaml",
				"Business folder"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4Mail.xaml",
				"eMail"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4MailOpen.xaml",
				"eMail opened"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4PC.xaml",
				"Desktop PC"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4Phone.xaml",
				"Smart phone"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4PushPin.xaml",
				"Push Pin shape for your custom shapes."
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"4World.xaml",
				"3D Globe"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"5House.xaml",
				"Simple house"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"5Target.xaml",
				"Target"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"5Triangle.xaml",
				"Rounded Triangle (yield sign)"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"5Zot.xaml",
				"Lightning"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"7Star.xaml",
				"7 pointed star"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Airplane.xaml",
				"Airplane"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Bicycle.xaml",
				"Bicycle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Bus.xaml",
				"Bus"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Car.xaml",
				"Car"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Cart.xaml",
				"Shopping cart"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Delivery.xaml",
				"Delivery Truck"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8FireTruck.xaml",
				"Fire Truck"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Pickup.xaml",
				"Pickup Truck"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8Rocket.xaml",
				"Rocket (designed by K. Voss)"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8SUV.xaml",
				"Sport Utility Vehicle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"8UtilityTrk.xaml",
				"Utility Truck"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"9Key.xaml",
				"Key"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"9Locked.xaml",
				"Padlock locked"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"9UnLocked.xaml",
				"Padlock open"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"RightAngle.xaml",
				"Right Angle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"RightAngle2.xaml",
				"Right Angle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"RightAngle3.xaml",
				"Right Angle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"RightAngle4.xaml",
				"Right Angle"
			}, shapesGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Alpha2Gray.dll",
				"Create an alpha mask."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Burninate.dll",
				"Light your pictures on fire."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"BandWPlus.dll",
				"Convert a color photograph into Black & White"
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Calendar.dll",
				"Render a Monthly Calendar to the canvas."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"BBChart.dll",
				"Render charts and graphs."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"CombinedAdjustments.dll",
				"All adjustments on one screen."
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"CreativeTextPro.dll",
				"Render fancy 3D text."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"ColorBalance.dll",
				"Easily adjust the tint of an image."
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Dimensions.dll",
				"Render dimension arrows."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Dream.dll",
				"This makes your picture look like it was seen in a dream."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"FillFromClipboard.dll",
				"Fills the current selection with the graphic on the clipboard."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"FillFromFile.dll",
				"Fills the current selection with a graphic file."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Flip.dll",
				"Flip Horizontal / Flip Vertical - Flip a selection just like you can for a whole layer."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"FloydSteinbergDithering.dll",
				"Reduce the colors of your image using the Floyd-Steinberg dithering technique."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"GaussianBlurPlus.dll",
				"Blur only the Red, Blue, Green, or Alpha channel"
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Gray2Alpha.dll",
				"Isolate scanned lineart."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"GridCheckerboard.dll",
				"Create checkerboard or grid patterns."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"HSVGradients.dll",
				"Draw colorful HSV (rainbow) gradients."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"HueSatPlus.dll",
				"Conditional Hue / Saturation effect."
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Landscape.dll",
				"Makes your landscape photographs look like they belong in a magazine!"
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"LevelHorizon.dll",
				"Rotate an image by drawing a line across the horizon."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"MemeMaker.dll",
				"Create your own memes!"
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"ObjectTools.dll",
				"Feather, Bevel, Inner Shadow, Shadow, Outline, Paste Alpha."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"OilPaintingPlus.dll",
				"Makes your photographs look painted."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"OldFeather.dll",
				"An old feathering effect called 'True Feather'."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"BBOutlinedGradientText.dll",
				"Create outlined text filled with colorful gradients."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"PasteAlpha.dll",
				"Paste alpha mask from clipboard."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Pastel.dll",
				"This makes your picture look like it was drawn with pastel chalk or water color paint."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"PhotoAdjustments.dll",
				"Many adjustments for photographs all on one screen."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Polygon.dll",
				"Draw triangles, pentagons, hexagons, stars, etc."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"RemoveDust.dll",
				"Removes little white dust particles by clone stamping them out. Useful when scanning photographs."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"SeamCarving.dll",
				"Horizontal and Vertical content aware resizing."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"SelectionTools.dll",
				"Feather, Bevel, Blur Edge, Inner Shadow, Outline for dotted line selections."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Temperature.dll",
				"Adjust the temperature and tint of a photograph."
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Transparency.dll",
				"Adjust the transparency of a selection just like you can for an entire layer."
			}, adjustmentsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"VignettePlus.dll",
				"Extends the capabilities of the built-in Vignette effect with colors."
			}, effectsGroup));
			this.PluginListView.Items.Add(new ListViewItem(new string[]
			{
				"Rainbow.txt",
				"A very popular and well organized palette."
			}, palettesGroup));
			// These constructors resolve the resource name relative to Form1's namespace, so the
			// embedded names must carry that namespace prefix.
			this.AuthorPicture.Image = new Bitmap(typeof(Form1), "Customize.Author.png");
			this.Icon = new Icon(typeof(Form1), "Customize.Install.ico");
			bool hasEffects = false;
			bool hasFileTypes = false;
			bool hasPalettes = false;
			bool hasShapes = false;
			// Every item starts checked. The same pass records which categories exist, counting
			// adjustments as effects because both install into the Effects folder.
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				this.PluginListView.Items[i].Checked = true;
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("adjust"))
				{
					hasEffects = true;
				}
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("effects"))
				{
					hasEffects = true;
				}
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("file"))
				{
					hasFileTypes = true;
				}
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("palettes"))
				{
					hasPalettes = true;
				}
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("shapes"))
				{
					hasShapes = true;
				}
			}
			// Counts the distinct categories present. With effects, shapes and palettes items, as
			// here, the count is 3.
			int categoryCount = 0;
			if (hasEffects)
			{
				categoryCount++;
			}
			if (hasFileTypes)
			{
				categoryCount++;
			}
			if (hasPalettes)
			{
				categoryCount++;
			}
			if (hasShapes)
			{
				categoryCount++;
			}
			// A link is hidden when its category is absent or when there is only one category.
			// Every control to its left then shifts right by its width, keeping the row flush
			// right. The blocks run from palettes (rightmost) to effects, and each one moves only
			// the controls left of it. With effects alone, the count is 1, so all four links hide
			// and None, All and the label move right by the sum of the four widths.
			if (!hasPalettes || categoryCount < 2)
			{
				this.SelectShapesLink.Location = new Point(this.SelectShapesLink.Location.X + this.SelectPalettesLink.Width, this.SelectShapesLink.Location.Y);
				this.SelectFileTypesLink.Location = new Point(this.SelectFileTypesLink.Location.X + this.SelectPalettesLink.Width, this.SelectFileTypesLink.Location.Y);
				this.SelectEffectsLink.Location = new Point(this.SelectEffectsLink.Location.X + this.SelectPalettesLink.Width, this.SelectEffectsLink.Location.Y);
				this.SelectNoneLink.Location = new Point(this.SelectNoneLink.Location.X + this.SelectPalettesLink.Width, this.SelectNoneLink.Location.Y);
				this.SelectAllLink.Location = new Point(this.SelectAllLink.Location.X + this.SelectPalettesLink.Width, this.SelectAllLink.Location.Y);
				this.QuickLabel.Location = new Point(this.QuickLabel.Location.X + this.SelectPalettesLink.Width, this.QuickLabel.Location.Y);
				this.SelectPalettesLink.Visible = false;
			}
			if (!hasShapes || categoryCount < 2)
			{
				this.SelectFileTypesLink.Location = new Point(this.SelectFileTypesLink.Location.X + this.SelectShapesLink.Width, this.SelectFileTypesLink.Location.Y);
				this.SelectEffectsLink.Location = new Point(this.SelectEffectsLink.Location.X + this.SelectShapesLink.Width, this.SelectEffectsLink.Location.Y);
				this.SelectNoneLink.Location = new Point(this.SelectNoneLink.Location.X + this.SelectShapesLink.Width, this.SelectNoneLink.Location.Y);
				this.SelectAllLink.Location = new Point(this.SelectAllLink.Location.X + this.SelectShapesLink.Width, this.SelectAllLink.Location.Y);
				this.QuickLabel.Location = new Point(this.QuickLabel.Location.X + this.SelectShapesLink.Width, this.QuickLabel.Location.Y);
				this.SelectShapesLink.Visible = false;
			}
			if (!hasFileTypes || categoryCount < 2)
			{
				this.SelectEffectsLink.Location = new Point(this.SelectEffectsLink.Location.X + this.SelectFileTypesLink.Width, this.SelectEffectsLink.Location.Y);
				this.SelectNoneLink.Location = new Point(this.SelectNoneLink.Location.X + this.SelectFileTypesLink.Width, this.SelectNoneLink.Location.Y);
				this.SelectAllLink.Location = new Point(this.SelectAllLink.Location.X + this.SelectFileTypesLink.Width, this.SelectAllLink.Location.Y);
				this.QuickLabel.Location = new Point(this.QuickLabel.Location.X + this.SelectFileTypesLink.Width, this.QuickLabel.Location.Y);
				this.SelectFileTypesLink.Visible = false;
			}
			if (!hasEffects || categoryCount < 2)
			{
				this.SelectNoneLink.Location = new Point(this.SelectNoneLink.Location.X + this.SelectEffectsLink.Width, this.SelectNoneLink.Location.Y);
				this.SelectAllLink.Location = new Point(this.SelectAllLink.Location.X + this.SelectEffectsLink.Width, this.SelectAllLink.Location.Y);
				this.QuickLabel.Location = new Point(this.QuickLabel.Location.X + this.SelectEffectsLink.Width, this.QuickLabel.Location.Y);
				this.SelectEffectsLink.Visible = false;
			}
			if (this.DonateURL == "")
			{
				this.DonateButton.Visible = false;
			}
			// The update prompt comes before the version check, so the user can leave for a newer
			// pack before being asked about Paint.NET.
			this.GoCheckForUpdates();
			this.DisplayUpdates();
			// Loops until Paint.NET is found and new enough, or until the user gives up. Retry
			// reads the registry again on each pass.
			if (this.MinimumVersion > new System.Version("0.0"))
			{
				for (; ; )
				{
					string message = "";
					// The store edition has no registry entry to check, so the check is skipped.
					if (store)
					{
						break;
					}
					this.PdnDir = this.PdnDirectory(store);
					bool notFound = false;
					// An empty folder means the registry lookup failed; notFound later lets Ignore
					// switch to store mode.
					if (this.PdnDir == string.Empty)
					{
						message = "I'm having trouble locating Paint.NET on your system.  If you're running the store version, click 'Ignore'.";
						notFound = true;
					}
					else if (this.MinimumVersion > this.PdnVersion(this.PdnDir))
					{
						message = "This plugin pack requires paint.net version " + this.MinimumVersion.ToString() + " or greater.\n\nYour paint.net version is " + this.PdnVersion(this.PdnDir).ToString() + ".\n\nPlease upgrade paint.net and try again.";
					}
					if (message == string.Empty)
					{
						break;
					}
					// Retry repeats the loop. Ignore continues with the install, and Abort closes
					// the window.
					DialogResult dialogResult = MessageBox.Show(message, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
					if (dialogResult != DialogResult.Retry)
					{
						if (dialogResult == DialogResult.Abort)
						{
							// The form cannot be closed while it is still being constructed, so
							// Close is deferred to the Shown event. Returning here also skips the
							// license and pre-check steps.
							this.Shown += new EventHandler(this.Form_CloseOnStart);
							return;
						}
						if (notFound)
						{
							// Checking the box raises cbStoreVersion_CheckedChanged, which updates
							// StoreVersion and re-runs the pre-check against the documents folder.
							this.cbStoreVersion.Checked = true;
							store = true;
							break;
						}
						break;
					}
				}
			}
			// Setting the box raises LicenseCheckBox_CheckedChanged, which enables the Install
			// button.
			if (license)
			{
				this.LicenseCheckBox.Checked = true;
			}
			// A silent run installs only when the license flag is also given; otherwise it falls
			// through to the normal interactive form.
			if (this.SilentInstall && license)
			{
				// If any category flag is given, the flags decide the selection exactly; with no
				// flags, the install refreshes whatever is already present.
				if (plugins | filetypes | shapes | palettes)
				{
					Update_Checks_Based_On(plugins, filetypes, shapes, palettes);
				}
				else
				{
					Update_Checks_Based_On_What_Is_Installed(store);
				}
				this.WindowState = FormWindowState.Minimized;
				// Installation is hooked to Shown so that it runs once the minimized form exists.
				// In silent mode DoInstall then closes the form itself.
				this.Shown += new EventHandler(this.InstallButton_Click);
				return;
			}
			Update_Checks_Based_On_What_Is_Installed(store);
		}

		/// <summary>
		/// Handler attached to Shown when the user aborts the version check; it closes the form as
		/// soon as it appears.
		/// </summary>
		private void Form_CloseOnStart(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Sets each item's check from the flag for its category, with adjustments following the
		/// plugins flag just like effects. Items in other groups keep their current state.
		/// </summary>
		private void Update_Checks_Based_On(bool plugins, bool filetypes, bool shapes, bool palettes)
		{
			foreach (ListViewItem listViewItem in this.PluginListView.Items)
			{
				if (listViewItem.Group.ToString().ToLowerInvariant().StartsWith("effects"))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = plugins;
				}
				if (listViewItem.Group.ToString().ToLowerInvariant().StartsWith("adjust"))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = plugins;
				}
				if (listViewItem.Group.ToString().ToLowerInvariant().StartsWith("file"))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = filetypes;
				}
				if (listViewItem.Group.ToString().ToLowerInvariant().StartsWith("shapes"))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = shapes;
				}
				if (listViewItem.Group.ToString().ToLowerInvariant().StartsWith("palettes"))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = palettes;
				}
			}
		}

		/// <summary>
		/// Pre-selects items whose files already exist at their destinations, so a re-run updates
		/// the current set. If none are found, everything is checked as for a fresh install.
		/// Example: if 3 files exist, only those 3 items stay checked; if 0 exist, all items are
		/// checked. Determine_DestDir may create the destination folders as a side effect.
		/// </summary>
		private void Update_Checks_Based_On_What_Is_Installed(bool store)
		{
			int installedCount = 0;
			string pdndir = this.PdnDirectory(store);
			foreach (ListViewItem listViewItem in this.PluginListView.Items)
			{
				if (System.IO.File.Exists(this.Determine_DestDir(listViewItem.Group.ToString(), pdndir) + "\\" + listViewItem.Text))
				{
					this.PluginListView.Items[listViewItem.Index].Checked = true;
					installedCount++;
				}
				else
				{
					this.PluginListView.Items[listViewItem.Index].Checked = false;
				}
			}
			if (installedCount == 0)
			{
				foreach (ListViewItem item in this.PluginListView.Items)
				{
					this.PluginListView.Items[item.Index].Checked = true;
				}
			}
		}

		/// <summary>
		/// Shows the license text in a modal dialog, passing the author name.
		/// </summary>
		private void LicenseLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			LAForm laform = new LAForm(this.AuthorName);
			laform.ShowDialog();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void LicenseCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Install is available only while the license box is checked; the change also fires
			// InstallButton_EnabledChanged to relabel the button.
			this.InstallButton.Enabled = this.LicenseCheckBox.Checked;
		}

		private void DonateButton_Click(object sender, System.EventArgs e)
		{
			// Hands the address to the shell, which opens it with the default handler.
			Process.Start(this.DonateURL);
		}

		private string BuildPayPalAddress(string YourEmailAddress, string YourPackDesc, string CurrencyCode3Letters, string Amount)
		{
			string address = "";
			if (YourEmailAddress != "")
			{
				address = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=" + Uri.EscapeUriString(YourEmailAddress) + "&item_name=" + Uri.EscapeUriString(YourPackDesc) + "&amount=" + Uri.EscapeUriString(Amount) + "&currency_code=" + CurrencyCode3Letters + "&button_subtype=services&bn=PP%2dBuyNowBF%3aBuyNowButton%2epng%3aNonHosted";
			}
			return address;
		}

		/// <summary>
		/// Downloads the update list, where each line has the form "application;version;address".
		/// The first line whose first field equals ThisApplication decides the result. Versions are
		/// compared as trimmed strings, not numerically, so "5.0" against "5.00" counts as
		/// different. Any exception, whether a network failure or a line with too few fields,
		/// leaves both results empty.
		/// </summary>
		private void GoCheckForUpdates()
		{
			string content = "";
			// Cleared first so that a skipped or failed check never leaves values from an earlier
			// run.
			this.UpdateVER = "";
			this.UpdateURL = "";
			if (this.WebUpdateFile == "")
			{
				return;
			}
			// A silent install makes no network request.
			if (this.SilentInstall)
			{
				return;
			}
			try
			{
				using (var webClient = new WebClient())
				using (var streamReader = new StreamReader(webClient.OpenRead(this.WebUpdateFile)))
				{
					content = streamReader.ReadToEnd();
				}
				// Splitting on '\n' leaves '\r' on lines with Windows line endings; the Trim calls
				// below remove it before comparing.
				string[] lines = content.Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					string[] fields = lines[i].Split(';');
					if (fields.Length >= 2 && fields[0].Trim() == this.ThisApplication.Trim())
					{
						this.UpdateVER = fields[1].Trim();
						if (fields[1].Trim() != this.ThisPackVersion.Trim())
						{
							Uri updateUri;
							// Only an absolute http or https address is accepted. Otherwise
							// UpdateURL stays empty and no prompt appears, even though UpdateVER
							// is set.
							if (Uri.TryCreate(fields[2].Trim(), UriKind.Absolute, out updateUri) && (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps))
							{
								this.UpdateURL = updateUri.AbsoluteUri;
							}
						}
						// Stops at the first matching line; later lines for the same application
						// are ignored.
						return;
					}
				}
			}
			catch
			{
				this.UpdateVER = "";
				this.UpdateURL = "";
			}
		}

		/// <summary>
		/// Prompts only when GoCheckForUpdates found a usable address. Yes opens the download and
		/// closes the installer.
		/// </summary>
		private void DisplayUpdates()
		{
			if (this.SilentInstall)
			{
				return;
			}
			if (this.UpdateURL != "" && MessageBox.Show("An update to plugin pack " + this.ThisPackVersion + " is available.\n\nWould you like to download v" + this.UpdateVER + "?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				Process.Start(this.UpdateURL);
				this.Close();
			}
		}

		/// <summary>
		/// Reads the file version of PaintDotNet.exe in the given folder. It returns 0.0 when the
		/// folder is empty or the exe is missing, which fails any minimum version above 0.0.
		/// </summary>
		private System.Version PdnVersion(string PdnPath)
		{
			if (PdnPath != "")
			{
				PdnPath += "\\PaintDotNet.exe";
				if (System.IO.File.Exists(PdnPath))
				{
					return new System.Version(FileVersionInfo.GetVersionInfo(PdnPath).FileVersion);
				}
			}
			return new System.Version("0.0");
		}

		/// <summary>
		/// Returns the folder that plugin subfolders go under, or "" on failure. In store mode this
		/// is the documents folder's "paint.net App Files"; otherwise it is the TARGETDIR value
		/// under the LocalMachine Paint.NET key, opened read-only.
		/// </summary>
		private string PdnDirectory(bool store)
		{
			if (store)
			{
				return this.GetMyDocumentsDir() + "\\paint.net App Files";
			}
			string errorMessage = "Sorry, I can't find classic Paint.NET in your registry under LocalMachine.  If you're running the store version, this is fine.";
			var registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Paint.NET", false);
			// A missing key is reported only on the first call, while a missing TARGETDIR value is
			// reported on every call.
			if (registryKey == null)
			{
				if (!this.DisplayedRegError)
				{
					MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.DisplayedRegError = true;
				}
				return "";
			}
			string targetDir = (string)registryKey.GetValue("TARGETDIR", "");
			if (targetDir == "")
			{
				MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return "";
			}
			return targetDir;
		}

		/// <summary>
		/// Returns the user's documents folder, or "" after showing a message when the system
		/// reports none.
		/// </summary>
		private string GetMyDocumentsDir()
		{
			string errorMessage = "Sorry, I can't find your personal documents folder.";
			string folderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (folderPath == "")
			{
				MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return "";
			}
			return folderPath;
		}

		/// <summary>
		/// Palettes always go under the documents folder, whatever the store setting.
		/// </summary>
		private string PaletteDirectory()
		{
			return this.GetMyDocumentsDir() + "\\paint.net App Files\\Palettes";
		}

		/// <summary>
		/// Copies in 8 KB chunks until Read returns 0. Neither stream is closed here; the caller
		/// owns both.
		/// </summary>
		public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
		{
			var buffer = new byte[8192];
			int count;
			while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, count);
			}
		}

		/// <summary>
		/// Matches the exact, case-sensitive process name, without an extension, as Process reports
		/// it.
		/// </summary>
		private bool PdnIsRunning()
		{
			foreach (var process in System.Diagnostics.Process.GetProcesses())
			{
				if (process.ProcessName.Equals("PaintDotNet"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes one embedded resource, named "Install.Attachments." plus the file name, to
		/// DestPath. Any existing file is deleted first so that File.Create starts from an empty
		/// file. It returns false after showing a message when the resource is absent from the
		/// package.
		/// </summary>
		private bool InstallFile(string ResourceName, string DestPath)
		{
			string path = DestPath + "\\" + ResourceName;
			System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			string errorMessage = "The file " + ResourceName + " was not built into this package.\n\nPlease contact " + this.AuthorName + " for an update.";
			if (System.IO.File.Exists(path))
			{
				System.IO.File.Delete(path);
			}
			using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("Install.Attachments." + ResourceName))
			{
				if (manifestResourceStream == null)
				{
					MessageBox.Show(errorMessage, "Package Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				using (Stream stream = System.IO.File.Create(path))
				{
					Form1.CopyStream(manifestResourceStream, stream);
				}
			}
			return true;
		}

		/// <summary>
		/// Installs every extra resource whose owner entry matches ResourceName into the same
		/// folder as the item.
		/// </summary>
		private void InstallDependentFiles(string ResourceName, string DestPath)
		{
			foreach (var entry in this.DependentFiles)
			{
				if (entry[1].Equals(ResourceName, StringComparison.OrdinalIgnoreCase))
				{
					this.InstallFile(entry[0], DestPath);
				}
			}
		}

		/// <summary>
		/// Maps a group header to its destination folder, with a trailing backslash so that callers
		/// can append the file name directly. Effects and adjustments go to pdndir\Effects\, file
		/// types to pdndir\FileTypes\, palettes to the documents palette folder, and shapes to
		/// pdndir\Shapes\ plus the author name with characters stripped. Example: "Effects - Blurs"
		/// with C:\PDN gives C:\PDN\Effects\. An unknown group returns pdndir unchanged.
		/// </summary>
		private string Determine_DestDir(string group, string pdndir)
		{
			string destDir = pdndir;
			if (group.ToLowerInvariant().StartsWith("effects") || group.ToLowerInvariant().StartsWith("adjust"))
			{
				destDir += "\\Effects\\";
			}
			else if (group.ToLowerInvariant().StartsWith("file"))
			{
				destDir += "\\FileTypes\\";
			}
			else if (group.ToLowerInvariant().StartsWith("palettes"))
			{
				destDir = this.PaletteDirectory() + "\\";
			}
			else if (group.ToLowerInvariant().StartsWith("shapes"))
			{
				destDir = destDir + "\\Shapes\\" + this.AuthorName.Replace(" ", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("\\", "").Replace("|", "") + "\\";
			}
			// Creates the folder when needed, so that callers can write into it without further
			// checks.
			if (destDir != "" && !System.IO.Directory.Exists(destDir))
			{
				System.IO.Directory.CreateDirectory(destDir);
			}
			return destDir;
		}

		/// <summary>
		/// Resolves the target folder, waits until Paint.NET is closed, then walks every item,
		/// installing checked ones and deleting the files of unchecked ones, while a progress
		/// window shows each path.
		/// </summary>
		private void DoInstall(bool store)
		{
			// In silent mode both are true from the start, so existing files are replaced without
			// asking.
			bool applyToAll = SilentInstall;
			bool overwrite = SilentInstall;
			string pdnDirectory = PdnDirectory(store);
			// Without a known folder, a silent run stops; an interactive run offers a folder
			// browser starting at the first likely location that exists.
			if (pdnDirectory == "")
			{
				if (SilentInstall)
				{
					return;
				}
				if (System.Windows.Forms.MessageBox.Show("I can not find the folder for storing your effects, would you like to find it manually?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes)
				{
					return;
				}
				System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
				string myDocumentsDir = this.GetMyDocumentsDir();
				if (myDocumentsDir != "")
				{
					myDocumentsDir += "\\paint.net App Files";
				}
				if (System.IO.Directory.Exists(myDocumentsDir))
				{
					folderBrowserDialog.SelectedPath = myDocumentsDir;
				}
				else if (System.IO.Directory.Exists("c:\\Program Files\\paint.net\\Effects"))
				{
					folderBrowserDialog.SelectedPath = "c:\\Program Files\\paint.net\\Effects";
				}
				else if (myDocumentsDir != "")
				{
					System.IO.Directory.CreateDirectory(myDocumentsDir);
					folderBrowserDialog.SelectedPath = myDocumentsDir;
				}
				folderBrowserDialog.Description = "Select the folder where you wish to install effects.";
				if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// Determine_DestDir appends \Effects\ itself, so a chosen folder ending in
					// "effects" is replaced by its parent. Example: picking D:\PDN\Effects yields
					// D:\PDN.
					pdnDirectory = (folderBrowserDialog.SelectedPath.ToLower().EndsWith("effects") ? System.IO.Path.GetDirectoryName(folderBrowserDialog.SelectedPath) : folderBrowserDialog.SelectedPath);
				}
				else
				{
					pdnDirectory = "";
				}
				if (pdnDirectory == string.Empty)
				{
					return;
				}
			}
			// Repeats while Paint.NET is running and the user picks Retry; Cancel abandons the
			// install without touching any file.
			System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.Retry;
			while (dialogResult == System.Windows.Forms.DialogResult.Retry)
			{
				if (!PdnIsRunning())
				{
					dialogResult = System.Windows.Forms.DialogResult.OK;
				}
				else
				{
					dialogResult = System.Windows.Forms.MessageBox.Show("Paint.net is currently running.\n\nPlease close paint.net, then retry the install.", "Warning", System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);
					if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
					{
						return;
					}
				}
			}
			int count = PluginListView.Items.Count;
			if (count > 0)
			{
				int processed = 0;
				using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
				{
					form.Text = "Processing...";
					form.AutoSize = true;
					form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
					form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
					form.ShowInTaskbar = false;
					if (SilentInstall)
					{
						form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
					}
					else
					{
						form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
						// Places the window near the top centre of the active form; silent mode
						// centres it on screen.
						form.Location = new System.Drawing.Point(System.Windows.Forms.Form.ActiveForm.Location.X + System.Windows.Forms.Form.ActiveForm.Width / 2 - 220, System.Windows.Forms.Form.ActiveForm.Location.Y + 72);
					}
					form.TopMost = true;
					System.Windows.Forms.ProgressBar progressBar = new System.Windows.Forms.ProgressBar();
					progressBar.Location = new System.Drawing.Point(5, 5);
					progressBar.Width = 450;
					progressBar.Minimum = 0;
					progressBar.Value = 0;
					// The maximum is one more than the item count, so the bar reaches full only at
					// the final step after the loop.
					progressBar.Maximum = count + 1;
					System.Windows.Forms.Label label = new System.Windows.Forms.Label();
					label.Location = new System.Drawing.Point(5, progressBar.Height + 10);
					label.Width = 450;
					label.Text = "";
					label.Font = new System.Drawing.Font("Arial", 8f);
					form.Controls.Add(progressBar);
					form.Controls.Add(label);
					form.Show();
					// Every item is visited. Unchecked items have their existing files removed, so
					// unchecking an installed item uninstalls it.
					foreach (System.Windows.Forms.ListViewItem listViewItem in PluginListView.Items)
					{
						processed++;
						progressBar.Value = processed;
						// The loop runs on the UI thread, so DoEvents lets the progress window
						// repaint between files.
						System.Windows.Forms.Application.DoEvents();
						string fileName = listViewItem.Text;
						string destDir = Determine_DestDir(listViewItem.Group.ToString(), pdnDirectory);
						if (destDir != "")
						{
							string destPath = destDir + fileName;
							label.Text = destPath;
							System.Windows.Forms.Application.DoEvents();
							if (!SilentInstall)
							{
								// The pause only slows interactive runs so that each path is
								// readable; silent runs skip it.
								System.Threading.Thread.Sleep(125);
							}
							if (listViewItem.Checked)
							{
								try
								{
									if (System.IO.File.Exists(destPath))
									{
										// The user is asked about each existing file until
										// ApplyAll is chosen; after that, the last answer applies
										// to every remaining file.
										if (!applyToAll)
										{
											Warning warning = new Warning(fileName);
											warning.ShowDialog();
											applyToAll = warning.ApplyAll;
											overwrite = (warning.Result == System.Windows.Forms.DialogResult.Yes);
										}
										if (overwrite)
										{
											InstallFile(fileName, destDir);
											InstallDependentFiles(fileName, destDir);
										}
									}
									else
									{
										InstallFile(fileName, destDir);
										InstallDependentFiles(fileName, destDir);
									}
								}
								catch (System.Exception ex)
								{
									// After reporting the error, an empty file left by a failed
									// write is removed, while a non-empty one is kept.
									System.Windows.Forms.MessageBox.Show("Failed: " + fileName + "\n\n" + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
									if (System.IO.File.Exists(destPath) && new System.IO.FileInfo(destPath).Length == 0L)
									{
										System.IO.File.Delete(destPath);
									}
								}
							}
							else
							{
								try
								{
									if (System.IO.File.Exists(destPath))
									{
										System.IO.File.Delete(destPath);
									}
								}
								catch (System.Exception ex)
								{
									// A failed delete is reported only if the file is still there
									// afterwards.
									if (System.IO.File.Exists(destPath))
									{
										System.Windows.Forms.MessageBox.Show("Failed uninstalling: " + fileName + "\n\n" + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
									}
								}
							}
						}
					}
					progressBar.Value = progressBar.Maximum;
					System.Windows.Forms.Application.DoEvents();
					if (!SilentInstall)
					{
						System.Threading.Thread.Sleep(250);
					}
					form.Close();
				}
				// Interactive runs stay open with Cancel relabelled Close; silent runs close the
				// form.
				CancelButton.Text = "Close";
				if (!SilentInstall)
				{
					System.Windows.Forms.MessageBox.Show("Installation complete.", "Done", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					return;
				}
				this.Close();
			}

		}

		private void InstallButton_Click(object sender, System.EventArgs e)
		{
			// Uses StoreVersion, which the store checkbox keeps current, to pick the target
			// folder.
			this.DoInstall(this.StoreVersion);
		}

		private void InstallButton_EnabledChanged(object sender, System.EventArgs e)
		{
			// The disabled button shows an arrow pointing toward the license checkbox on its left.
			if (this.InstallButton.Enabled)
			{
				this.InstallButton.Text = "Install";
				return;
			}
			this.InstallButton.Text = "←";
		}

		/// <summary>
		/// The quick-select links only add checks, except None, which clears them all.
		/// </summary>
		private void SelectAllLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				this.PluginListView.Items[i].Checked = true;
			}
		}

		private void SelectNoneLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				this.PluginListView.Items[i].Checked = false;
			}
		}

		private void SelectEffectsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				// Adjustments are matched by the full word here, while other checks use the prefix
				// "adjust"; both match the "Adjustments" group.
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("effects") || this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("adjustments"))
				{
					this.PluginListView.Items[i].Checked = true;
				}
			}
		}

		private void SelectFileTypesLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("file"))
				{
					this.PluginListView.Items[i].Checked = true;
				}
			}
		}

		private void SelectShapesLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("shapes"))
				{
					this.PluginListView.Items[i].Checked = true;
				}
			}
		}

		private void SelectPalettesLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			for (int i = 0; i < this.PluginListView.Items.Count; i++)
			{
				if (this.PluginListView.Items[i].Group.ToString().ToLowerInvariant().StartsWith("palettes"))
				{
					this.PluginListView.Items[i].Checked = true;
				}
			}
		}

		private void cbStoreVersion_CheckedChanged(object sender, System.EventArgs e)
		{
			// Switching the setting re-runs the pre-check against the other location, so the
			// checks reflect the files found there.
			this.StoreVersion = this.cbStoreVersion.Checked;
			this.Update_Checks_Based_On_What_Is_Installed(this.StoreVersion);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The quick-select row is packed edge to edge: All at x 387 with width 18
		/// ends at 405, where None starts, and each following link starts where the previous one
		/// ends. The constructor's shifting relies on this packing. Install starts disabled until
		/// the license box is checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.SelectItemsLabel = new Label();
			this.CancelButton = new Button();
			this.InstallButton = new Button();
			this.MsgLabel = new Label();
			this.LicenseCheckBox = new CheckBox();
			this.LicenseLink = new LinkLabel();
			this.DonateButton = new Button();
			this.AuthorPicture = new PictureBox();
			this.QuickLabel = new Label();
			this.PluginListView = new ListView();
			this.SelectAllLink = new LinkLabel();
			this.SelectNoneLink = new LinkLabel();
			this.SelectEffectsLink = new LinkLabel();
			this.SelectFileTypesLink = new LinkLabel();
			this.SelectShapesLink = new LinkLabel();
			this.SelectPalettesLink = new LinkLabel();
			this.cbStoreVersion = new CheckBox();
			((ISupportInitialize)this.AuthorPicture).BeginInit();
			base.SuspendLayout();
			this.SelectItemsLabel.AutoSize = true;
			this.SelectItemsLabel.Location = new Point(142, 13);
			this.SelectItemsLabel.Name = "SelectItemsLabel";
			this.SelectItemsLabel.Size = new System.Drawing.Size(108, 13);
			this.SelectItemsLabel.TabIndex = 14;
			this.SelectItemsLabel.Text = "Select items to install:";
			this.CancelButton.DialogResult = DialogResult.Cancel;
			this.CancelButton.Location = new Point(537, 406);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(75, 23);
			this.CancelButton.TabIndex = 4;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new EventHandler(this.CancelButton_Click);
			this.InstallButton.Enabled = false;
			this.InstallButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.InstallButton.Location = new Point(456, 406);
			this.InstallButton.Name = "InstallButton";
			this.InstallButton.Size = new System.Drawing.Size(75, 23);
			this.InstallButton.TabIndex = 3;
			this.InstallButton.Text = "←";
			this.InstallButton.UseVisualStyleBackColor = true;
			this.InstallButton.EnabledChanged += new EventHandler(this.InstallButton_EnabledChanged);
			this.InstallButton.Click += new EventHandler(this.InstallButton_Click);
			this.MsgLabel.Location = new Point(12, 172);
			this.MsgLabel.Name = "MsgLabel";
			this.MsgLabel.Size = new System.Drawing.Size(126, 174);
			this.MsgLabel.TabIndex = 13;
			this.MsgLabel.Text = "Plugin Pack\r\nversion 1.0\r\n\r\nCopyright © 2016\r\nall rights reserved.";
			this.LicenseCheckBox.AutoSize = true;
			this.LicenseCheckBox.Location = new Point(15, 410);
			this.LicenseCheckBox.Name = "LicenseCheckBox";
			this.LicenseCheckBox.Size = new System.Drawing.Size(219, 17);
			this.LicenseCheckBox.TabIndex = 1;
			this.LicenseCheckBox.Text = "I agree to the terms and conditions of the";
			this.LicenseCheckBox.UseVisualStyleBackColor = true;
			this.LicenseCheckBox.CheckedChanged += new EventHandler(this.LicenseCheckBox_CheckedChanged);
			this.LicenseLink.AutoSize = true;
			this.LicenseLink.Location = new Point(230, 411);
			this.LicenseLink.Name = "LicenseLink";
			this.LicenseLink.Size = new System.Drawing.Size(93, 13);
			this.LicenseLink.TabIndex = 2;
			this.LicenseLink.TabStop = true;
			this.LicenseLink.Text = "license agreement";
			this.LicenseLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LicenseLink_LinkClicked);
			this.DonateButton.Location = new Point(27, 349);
			this.DonateButton.Name = "DonateButton";
			this.DonateButton.Size = new System.Drawing.Size(75, 23);
			this.DonateButton.TabIndex = 5;
			this.DonateButton.Text = "Donate";
			this.DonateButton.UseVisualStyleBackColor = true;
			this.DonateButton.Click += new EventHandler(this.DonateButton_Click);
			this.AuthorPicture.Location = new Point(15, 13);
			this.AuthorPicture.Name = "AuthorPicture";
			this.AuthorPicture.Size = new System.Drawing.Size(112, 148);
			this.AuthorPicture.SizeMode = PictureBoxSizeMode.CenterImage;
			this.AuthorPicture.TabIndex = 9;
			this.AuthorPicture.TabStop = false;
			this.QuickLabel.AutoSize = true;
			this.QuickLabel.Location = new Point(317, 13);
			this.QuickLabel.Name = "QuickLabel";
			this.QuickLabel.Size = new System.Drawing.Size(71, 13);
			this.QuickLabel.TabIndex = 15;
			this.QuickLabel.Text = "Quick Select:";
			this.PluginListView.Activation = ItemActivation.OneClick;
			this.PluginListView.BorderStyle = BorderStyle.FixedSingle;
			this.PluginListView.CheckBoxes = true;
			this.PluginListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.PluginListView.Location = new Point(144, 31);
			this.PluginListView.Name = "PluginListView";
			this.PluginListView.Size = new System.Drawing.Size(468, 350);
			this.PluginListView.TabIndex = 0;
			this.PluginListView.UseCompatibleStateImageBehavior = false;
			this.PluginListView.View = View.Details;
			this.SelectAllLink.AutoSize = true;
			this.SelectAllLink.LinkColor = SystemColors.WindowText;
			this.SelectAllLink.Location = new Point(387, 13);
			this.SelectAllLink.Name = "SelectAllLink";
			this.SelectAllLink.Size = new System.Drawing.Size(18, 13);
			this.SelectAllLink.TabIndex = 6;
			this.SelectAllLink.TabStop = true;
			this.SelectAllLink.Text = "All";
			this.SelectAllLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectAllLink_LinkClicked);
			this.SelectNoneLink.AutoSize = true;
			this.SelectNoneLink.LinkColor = SystemColors.WindowText;
			this.SelectNoneLink.Location = new Point(405, 13);
			this.SelectNoneLink.Name = "SelectNoneLink";
			this.SelectNoneLink.Size = new System.Drawing.Size(33, 13);
			this.SelectNoneLink.TabIndex = 7;
			this.SelectNoneLink.TabStop = true;
			this.SelectNoneLink.Text = "None";
			this.SelectNoneLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectNoneLink_LinkClicked);
			this.SelectEffectsLink.AutoSize = true;
			this.SelectEffectsLink.LinkColor = SystemColors.WindowText;
			this.SelectEffectsLink.Location = new Point(438, 13);
			this.SelectEffectsLink.Name = "SelectEffectsLink";
			this.SelectEffectsLink.Size = new System.Drawing.Size(40, 13);
			this.SelectEffectsLink.TabIndex = 8;
			this.SelectEffectsLink.TabStop = true;
			this.SelectEffectsLink.Text = "Effects";
			this.SelectEffectsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectEffectsLink_LinkClicked);
			this.SelectFileTypesLink.AutoSize = true;
			this.SelectFileTypesLink.LinkColor = SystemColors.WindowText;
			this.SelectFileTypesLink.Location = new Point(478, 13);
			this.SelectFileTypesLink.Name = "SelectFileTypesLink";
			this.SelectFileTypesLink.Size = new System.Drawing.Size(48, 13);
			this.SelectFileTypesLink.TabIndex = 9;
			this.SelectFileTypesLink.TabStop = true;
			this.SelectFileTypesLink.Text = "Filetypes";
			this.SelectFileTypesLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectFileTypesLink_LinkClicked);
			this.SelectShapesLink.AutoSize = true;
			this.SelectShapesLink.LinkColor = SystemColors.WindowText;
			this.SelectShapesLink.Location = new Point(526, 13);
			this.SelectShapesLink.Name = "SelectShapesLink";
			this.SelectShapesLink.Size = new System.Drawing.Size(43, 13);
			this.SelectShapesLink.TabIndex = 10;
			this.SelectShapesLink.TabStop = true;
			this.SelectShapesLink.Text = "Shapes";
			this.SelectShapesLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectShapesLink_LinkClicked);
			this.SelectPalettesLink.AutoSize = true;
			this.SelectPalettesLink.LinkColor = SystemColors.WindowText;
			this.SelectPalettesLink.Location = new Point(569, 13);
			this.SelectPalettesLink.Name = "SelectPalettesLink";
			this.SelectPalettesLink.Size = new System.Drawing.Size(45, 13);
			this.SelectPalettesLink.TabIndex = 11;
			this.SelectPalettesLink.TabStop = true;
			this.SelectPalettesLink.Text = "Palettes";
			this.SelectPalettesLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.SelectPalettesLink_LinkClicked);
			this.cbStoreVersion.AutoSize = true;
			this.cbStoreVersion.Location = new Point(15, 387);
			this.cbStoreVersion.Name = "cbStoreVersion";
			this.cbStoreVersion.Size = new System.Drawing.Size(222, 17);
			this.cbStoreVersion.TabIndex = 12;
			this.cbStoreVersion.Text = "I'm running the store version of Paint.NET";
			this.cbStoreVersion.UseVisualStyleBackColor = true;
			this.cbStoreVersion.CheckedChanged += new EventHandler(this.cbStoreVersion_CheckedChanged);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			base.ClientSize = new System.Drawing.Size(624, 441);
			base.Controls.Add(this.cbStoreVersion);
			base.Controls.Add(this.SelectPalettesLink);
			base.Controls.Add(this.SelectShapesLink);
			base.Controls.Add(this.SelectFileTypesLink);
			base.Controls.Add(this.SelectEffectsLink);
			base.Controls.Add(this.SelectNoneLink);
			base.Controls.Add(this.SelectAllLink);
			base.Controls.Add(this.PluginListView);
			base.Controls.Add(this.QuickLabel);
			base.Controls.Add(this.AuthorPicture);
			base.Controls.Add(this.DonateButton);
			base.Controls.Add(this.LicenseLink);
			base.Controls.Add(this.LicenseCheckBox);
			base.Controls.Add(this.MsgLabel);
			base.Controls.Add(this.InstallButton);
			base.Controls.Add(this.CancelButton);
			base.Controls.Add(this.SelectItemsLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "Form1";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ElvoZa's Paint.NET Plugin Manager";
			((ISupportInitialize)this.AuthorPicture).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Disposed in Dispose when it is not null.
		/// </summary>
		private IContainer components;

		private Label SelectItemsLabel;

		private Button CancelButton;

		private Button InstallButton;

		private Label MsgLabel;

		private CheckBox LicenseCheckBox;

		private LinkLabel LicenseLink;

		private Button DonateButton;

		private PictureBox AuthorPicture;

		private Label QuickLabel;

		/// <summary>
		/// Each item's Text is its file name and its Group decides where it installs; checked means
		/// install, unchecked means remove.
		/// </summary>
		private ListView PluginListView;

		private LinkLabel SelectAllLink;

		private LinkLabel SelectNoneLink;

		private LinkLabel SelectEffectsLink;

		private LinkLabel SelectFileTypesLink;

		private LinkLabel SelectShapesLink;

		private LinkLabel SelectPalettesLink;

		/// <summary>
		/// Checked when installing to the store edition; its handler updates StoreVersion.
		/// </summary>
		private CheckBox cbStoreVersion;
	}
}
