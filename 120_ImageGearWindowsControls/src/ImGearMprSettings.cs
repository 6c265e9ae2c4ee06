/*
 * Holds one SolidColorBrush per MPR view type (axial, coronal, sagittal, oblique) and raises
 * PropertyChanged whenever a setter stores a different instance. ImGearMprController assigns a
 * fresh instance to its Settings dependency property in its constructor, so each controller starts
 * with its own copy of these defaults.
 */
namespace ImageGear.Windows.Controls {
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using ImageGear.Core;

    using System.Windows.Media;
    using ImageGear.Display;
    using ImageGear.ART;
    using ImageGear.Formats.DICOM;

    public class ImGearMprSettings : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Members

        private SolidColorBrush _axialLineBrush;
        private SolidColorBrush _coronalLineBrush;
        private SolidColorBrush _sagittalLineBrush;
        private SolidColorBrush _obliqueLineBrush;

        #endregion
        #region Properties

        public SolidColorBrush AxialLineBrush
        {
            get
            {
                return _axialLineBrush;
            }
            set
            {
                // The != check compares brush references rather than colours, so assigning the
                // same instance raises no event, while a new brush with an identical colour still
                // replaces the old one and notifies.
                if (_axialLineBrush != value)
                {
                    _axialLineBrush = value;
                    this.OnPropertyChanged("AxialLineBrush");
                }
            }
        }

        public SolidColorBrush CoronalLineBrush
        {
            get
            {
                return _coronalLineBrush;
            }
            set
            {
                if (_coronalLineBrush != value)
                {
                    _coronalLineBrush = value;
                    this.OnPropertyChanged("CoronalLineBrush");
                }
            }
        }

        public SolidColorBrush SagittalLineBrush
        {
            get
            {
                return _sagittalLineBrush;
            }
            set
            {
                if (_sagittalLineBrush != value)
                {
                    _sagittalLineBrush = value;
                    this.OnPropertyChanged("SagittalLineBrush");
                }
            }
        }

        public SolidColorBrush ObliqueLineBrush
        {
            get
            {
                return _obliqueLineBrush;
            }
            set
            {
                if (_obliqueLineBrush != value)
                {
                    _obliqueLineBrush = value;
                    this.OnPropertyChanged("ObliqueLineBrush");
                }
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Defaults go through the property setters, so each one raises PropertyChanged; no handler
        /// can be attached yet, so nothing observes these four events. All are opaque: axial green
        /// (0,255,0), coronal red (255,0,0), sagittal cyan (0,255,255), oblique yellow (255,255,0).
        /// </summary>
        public ImGearMprSettings()
        {

            this.AxialLineBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
            this.CoronalLineBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            this.SagittalLineBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 255));
            this.ObliqueLineBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
        }
        #endregion

        #region Methods

        protected void OnPropertyChanged(string name)
        {
            // With no subscribers the event field is null, so a change is simply stored without
            // notification.
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
