// Stands in for the theme resource sets of the Infragistics NetAdvantage WPF DataPresenter
// (Infragistics.Windows.Themes): the looks named Office2k7Blue and Office2k7Black.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Themes
{
    /// <summary>
    /// Stands for a theme and holds its colours.
    /// </summary>
    public abstract class ResourceSetLocator
    {
        private Style m_labelPresenterStyle;

        internal abstract Color LabelBackground { get; }

        internal abstract Color LabelForeground { get; }

        /// <summary>The theme's look of a field label.</summary>
        internal Style LabelPresenterStyle
        {
            get
            {
                if (m_labelPresenterStyle == null)
                {
                    m_labelPresenterStyle = new Style(typeof(LabelPresenter));
                    m_labelPresenterStyle.Setters.Add(new Setter(Control.BackgroundProperty, new SolidColorBrush(LabelBackground)));
                    m_labelPresenterStyle.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(LabelForeground)));
                    m_labelPresenterStyle.Seal();
                }
                return m_labelPresenterStyle;
            }
        }

        /// <summary>The locator of a theme by its name, or null for an unknown name.</summary>
        internal static ResourceSetLocator FromTheme(string strTheme)
        {
            if (strTheme == "Office2k7Black")
            {
                return new DataPresenterOffice2k7Black.Locator();
            }
            if (strTheme == "Office2k7Blue")
            {
                return new DataPresenterOffice2k7Blue.Locator();
            }
            return null;
        }
    }

    /// <summary>
    /// The Office 2007 black theme of the grid.
    /// </summary>
    public static class DataPresenterOffice2k7Black
    {
        /// <summary>Stands for the theme and holds its colours.</summary>
        public class Locator : ResourceSetLocator
        {
            internal override Color LabelBackground
            {
                get { return Color.FromRgb(0x4C, 0x4C, 0x4C); }
            }

            internal override Color LabelForeground
            {
                get { return Colors.White; }
            }
        }
    }

    /// <summary>
    /// The Office 2007 blue theme of the grid.
    /// </summary>
    public static class DataPresenterOffice2k7Blue
    {
        /// <summary>Stands for the theme and holds its colours.</summary>
        public class Locator : ResourceSetLocator
        {
            internal override Color LabelBackground
            {
                get { return Color.FromRgb(0xD5, 0xE4, 0xF2); }
            }

            internal override Color LabelForeground
            {
                get { return Color.FromRgb(0x15, 0x42, 0x8B); }
            }
        }
    }

    /// <summary>
    /// The styles of a theme, named by its locator.
    /// </summary>
    public static class DataPresenterResourceSet<T> where T : ResourceSetLocator, new()
    {
        private static Style s_labelPresenter;

        /// <summary>The theme's style of a field label.</summary>
        public static Style LabelPresenter
        {
            get
            {
                if (s_labelPresenter == null)
                {
                    s_labelPresenter = new T().LabelPresenterStyle;
                }
                return s_labelPresenter;
            }
        }
    }
}
