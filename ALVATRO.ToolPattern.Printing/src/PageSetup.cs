#region Using Directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows;


using System.Windows.Media;
using System.Windows.Documents;

#endregion

namespace ALVATRO.ToolPattern.Printing
{
	/// <summary>
	/// Represents the page settings to be used for rendering page.
	/// </summary>
	[Serializable]
	public abstract class PageSetup : INotifyPropertyChanged, ISerializable
	{
		#region Public Static Fields

		/// <summary>
		/// The default page size.
		/// </summary>
		public static readonly Size DefaultSize = new Size( 793.7007874015748, 1122.5196850393702 );
		/// <summary>
		/// The default page margin.
		/// </summary>
		public static readonly Thickness DefaultMargin = new Thickness( 50.0 );

		#endregion

		#region Private Fields

		private Size size = DefaultSize;
		private Thickness margin = DefaultMargin;
		private bool scaleFit;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// When implemented in a derived class, returns the visual header at the given page, margin and
		/// with the paginator instance.
		/// </summary>
		/// <param name="pageNumber">Page index.</param>
		/// <param name="pageMargin">Margin to fit the header.</param>
		/// <param name="paginator"><see cref="DocumentPaginator"/> instance.</param>
		/// <returns>Visual header element to be drawn in the page.</returns>
		public abstract Visual GetHeader( int pageNumber, Thickness pageMargin, DocumentPaginator paginator );
		/// <summary>
		/// When implemented in a derived class, returns the visual footer at the given page, margin and
		/// with the paginator instance.
		/// </summary>
		/// <param name="pageNumber">Page index.</param>
		/// <param name="pageMargin">Margin to fit the footer.</param>
		/// <param name="paginator"><see cref="DocumentPaginator"/> instance.</param>
		/// <returns>Visual footer element to be drawn in the page.</returns>
		public abstract Visual GetFooter( int pageNumber, Thickness pageMargin, DocumentPaginator paginator );
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the size of the page.
		/// </summary>
		/// <returns>The size of the page.</returns>
		public Size Size
		{
			get { return size; }
			set
			{
				// Written as a negated comparison so NaN fails along with zero and negative
				// values.
				if ( !( value.Width > 0.0 ) || !( value.Height > 0.0 ) )
					throw new ArgumentException( Messages.InvalidPageSize );
				// The page must be strictly larger than its margins, as the Margin setter requires.
				// With the default margin of 50, Width must be more than 100.
				if ( ( value.Width <= margin.Left + margin.Right ) || ( value.Height <= margin.Top + margin.Bottom ) )
					throw new ArgumentException( Messages.InvalidPageSizeMargin );

				size = value;
				// Raised after the field is stored and on every set, even when the value is
				// unchanged.
				OnPropertyChanged( "Size" );
			}
		}
		/// <summary>
		/// Gets or sets the marginal space on a page.
		/// </summary>
		/// <returns>The marginal space.</returns>
		public Thickness Margin
		{
			get { return margin; }
			set
			{
				// Each side is checked on its own; zero is allowed.
				if ( value.Left < 0.0 || value.Right < 0.0 || value.Top < 0.0 || value.Bottom < 0.0 )
					throw new ArgumentException( Messages.InvalidMargin );
				// The sums must be strictly smaller than the page. With a 200-wide page, Left +
				// Right of 200 throws and 199 passes. A NaN side also throws here, because the
				// comparison is false.
				if ( !( value.Left + value.Right < size.Width ) || !( value.Top + value.Bottom < size.Height ) )
					throw new ArgumentException( Messages.InvalidMarginPageSize );

				margin = value;
				OnPropertyChanged( "Margin" );
			}
		}
		/// <summary>
		/// Gets or sets value indicating whether to scale and fit the content to page. (If supported by the printer.)
		/// </summary>
		public bool ScaleFit
		{
			get { return scaleFit; }
			set
			{
				// No validation; any value is stored and announced.
				scaleFit = value;
				OnPropertyChanged( "ScaleFit" );
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PageSetup"/>.
		/// </summary>
		protected PageSetup() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="PageSetup"/>.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		protected PageSetup( SerializationInfo info, StreamingContext context )
		{
			// Fields are assigned directly, so the setter checks and change notifications are
			// skipped for restored data. The keys must match those written in GetObjectData.
			size = (Size)info.GetValue( "Size", typeof( Size ) );
			// The margin is restored from four separate doubles in left, top, right, bottom order,
			// which matches the Thickness constructor.
			margin = new Thickness(
				info.GetDouble( "Margin-Left" ),
				info.GetDouble( "Margin-Top" ),
				info.GetDouble( "Margin-Right" ),
				info.GetDouble( "Margin-Bottom" ) );
			scaleFit = info.GetBoolean( "ScaleFit" );
		}

		#endregion

		#region Public Members (ISerializable)

		/// <summary>
		/// Allows an object to control its own serialization and deserialization.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "Size", size );
			// The margin is split into one entry per side, matching the keys read back by the
			// deserialization constructor.
			info.AddValue( "Margin-Left", margin.Left );
			info.AddValue( "Margin-Top", margin.Top );
			info.AddValue( "Margin-Right", margin.Right );
			info.AddValue( "Margin-Bottom", margin.Bottom );
			info.AddValue( "ScaleFit", scaleFit );
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Protected Members

		/// <summary>
		/// Notifies client that a property value has changed.
		/// </summary>
		/// <param name="propertyName">Name of the property used to notify listeners.</param>
		protected void OnPropertyChanged( string propertyName )
		{
			// Each call allocates new event args for the given name.
			OnPropertyChanged( new PropertyChangedEventArgs( propertyName ) );
		}
		/// <summary>
		/// Notifies client that a property value has changed.
		/// </summary>
		/// <param name="e">The <see cref="T:System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
		protected internal virtual void OnPropertyChanged( PropertyChangedEventArgs e )
		{
			Event.Raise( PropertyChanged, this, e );
		}

		#endregion
	}
}
