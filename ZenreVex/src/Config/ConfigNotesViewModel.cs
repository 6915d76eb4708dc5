/*
 * Holds an editable copy of the notes display settings: SetModel copies the font sizes straight
 * across and wraps each colour in a new ColorPickerViewModel, and GetModel writes the sizes and
 * each picker's SelectedColor back into the given ConfigNotes. SetModel must run before GetModel,
 * because the pickers are created only in SetModel and GetModel reads them with no null checks.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
		/// <summary>
		/// The setter raises no change notification, so this list has to be assigned before the
		/// view binds to it; nothing in this class fills it.
		/// </summary>
		private List<double> availableFontSizes;
		public List<double> AvailableFontSizes
		{
			get { return availableFontSizes; }
			set { availableFontSizes = value; }
		}

		/// <summary>
		/// Replaces all five colour pickers with new instances built from the model, so the view
		/// rebinds to fresh pickers and any choice made in the old ones is lost.
		/// </summary>
		public override void SetModel(ConfigNotes model)
		{
			NotesFontSize = model.NotesFontSize;
			NotesForeground = new ColorPickerViewModel(model.NotesForeground);
			DateFontSize = model.DateFontSize;
			DateForeground = new ColorPickerViewModel(model.DateForeground);
			Background = new ColorPickerViewModel(model.Background);
			SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
			StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
		}

		/// <summary>
		/// Fills the passed model in place and returns that same instance rather than a copy; any
		/// member of the model not assigned here keeps its value.
		/// </summary>
		public override ConfigNotes GetModel(ConfigNotes model)
		{
			model.NotesFontSize = NotesFontSize;
			model.NotesForeground = NotesForeground.SelectedColor;
			model.DateFontSize = DateFontSize;
			model.DateForeground = DateForeground.SelectedColor;
			model.Background = Background.SelectedColor;
			model.SeparatorBrush = SeparatorBrush.SelectedColor;
			model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;

			return model;
		}

		private double notesFontSize;
		public double NotesFontSize
		{
			get { return notesFontSize; }
			set { notesFontSize = value; RaisePropertyChanged(nameof(NotesFontSize)); }
		}

		private ColorPickerViewModel notesForeground;
		public ColorPickerViewModel NotesForeground
		{
			get { return notesForeground; }
			set { notesForeground = value; RaisePropertyChanged(nameof(NotesForeground)); }
		}

		private double dateFontSize;
		public double DateFontSize
		{
			get { return dateFontSize; }
			set { dateFontSize = value; RaisePropertyChanged(nameof(DateFontSize)); }
		}

		private ColorPickerViewModel dateForeground;
		public ColorPickerViewModel DateForeground
		{
			get { return dateForeground; }
			set { dateForeground = value; RaisePropertyChanged(nameof(DateForeground)); }
		}

		private ColorPickerViewModel background;
		public ColorPickerViewModel Background
		{
			get { return background; }
			set { background = value; RaisePropertyChanged(nameof(Background)); }
		}

		private ColorPickerViewModel separatorBrush;
		public ColorPickerViewModel SeparatorBrush
		{
			get { return separatorBrush; }
			set { separatorBrush = value; RaisePropertyChanged(nameof(SeparatorBrush)); }
		}

		private ColorPickerViewModel statNoteMarkerBrush;
		public ColorPickerViewModel StatNoteMarkerBrush
		{
			get { return statNoteMarkerBrush; }
			set { statNoteMarkerBrush = value; RaisePropertyChanged(nameof(StatNoteMarkerBrush)); }
		}

		/// <summary>
		/// Nothing in this class builds or reads it, and SetModel and GetModel leave it untouched.
		/// </summary>
		private FrameworkElement preview;
		public FrameworkElement Preview
		{
			get { return preview; }
			set { preview = value; RaisePropertyChanged(nameof(Preview)); }
		}
	}
}
