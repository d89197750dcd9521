#region Using Directives

using System;
using System.Printing;
using ALVATRO.ToolPattern.ComponentModel;

using System.Windows.Documents;

#endregion

namespace ALVATRO.ToolPattern.Printing
{
	/// <summary>
	/// Defines a printing service.
	/// </summary>
	public interface IPrintManager : IInitializable, IDisposable
	{
		#region Properties

		/// <summary>
		/// Gets the value indicating whether the printing process is ready. (In other words, whether a print dialog, if required, has been closed).
		/// </summary>
		bool IsReady { get; }
		/// <summary>
		/// Gets the default <see cref="PrintQueue"/> available locally.
		/// </summary>
		PrintQueue Default { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="queue">A <see cref="PrintQueue"/> to print the document.</param>
		/// <param name="ticket">The <see cref="PrintTicket"/> of the document.</param>
		/// <param name="setup">The <see cref="PageSetup"/> instance.</param>
		void Print( DocumentPaginator paginator, PrintQueue queue, PrintTicket ticket, PageSetup setup );
		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="queue">A <see cref="PrintQueue"/> to print the document.</param>
		/// <param name="ticket">The <see cref="PrintTicket"/> of the document.</param>
		void Print( DocumentPaginator paginator, PrintQueue queue, PrintTicket ticket );
		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="queue">A <see cref="PrintQueue"/> to print the document.</param>
		void Print( DocumentPaginator paginator, PrintQueue queue );
		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		void Print( DocumentPaginator paginator );
		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="queue">A <see cref="PrintQueue"/> to print the document.</param>
		/// <param name="setup">The <see cref="PageSetup"/> instance.</param>
		void Print( DocumentPaginator paginator, PrintQueue queue, PageSetup setup );
		/// <summary>
		/// Prints with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="setup">The <see cref="PageSetup"/> instance.</param>
		void Print( DocumentPaginator paginator, PageSetup setup );
		/// <summary>
		/// Opens a Print Dialog procedure with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="setup">The <see cref="PageSetup"/> instance.</param>
		/// <returns><c>true</c> if printed; otherwise, <c>false</c>.</returns>
		bool PrintDialog( DocumentPaginator paginator, PageSetup setup );
		/// <summary>
		/// Opens a Print Dialog procedure with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <returns><c>true</c> if printed; otherwise, <c>false</c>.</returns>
		bool PrintDialog( DocumentPaginator paginator );
		/// <summary>
		/// Generates pages with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <param name="setup">The <see cref="PageSetup"/> instance.</param>
		/// <returns>A <see cref="DocumentPaginator"/> that formats pages.</returns>
		DocumentPaginator Preview( DocumentPaginator paginator, PageSetup setup );
		/// <summary>
		/// Generates pages with the specified parameters.
		/// </summary>
		/// <param name="paginator">A <see cref="DocumentPaginator"/> that formats pages for the document and determines the number of pages in the document.</param>
		/// <returns>A <see cref="DocumentPaginator"/> that formats pages.</returns>
		DocumentPaginator Preview( DocumentPaginator paginator );

		#endregion
	}
}
