/*
 * Wraps another document paginator to print each page with margins, a two-part header, scaled
 * content and a "page / total" footer. The constructor shrinks the inner paginator's page size by
 * twice the margin, and GetPage stacks the inner page's visual with the added drawings. Page
 * count, validity, size and source are read from the wrapped paginator.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MainModulePresentation.View.Menu
{
    class PrintPaginator : DocumentPaginator
    {
        #region Private members

        private DocumentPaginator paginator;
        private Size m_PageSize;
        private Size m_Margin;
        private int headerHeight = 40;

        #endregion

        public PrintPaginator(DocumentPaginator paginator, Size pageSize, Size margin)
        {
            this.paginator = paginator;
            this.m_PageSize = pageSize;
            this.m_Margin = margin;
            // Example: a 793 by 1122 page with a 10 by 20 margin gives the inner paginator 773 by
            // 1082.
            paginator.PageSize = new Size(m_PageSize.Width - margin.Width * 2, m_PageSize.Height - margin.Height * 2);
        }

        private Rect Move(Rect rect)
        {
            // An empty rect is returned as is, because building a Rect from Rect.Empty's
            // negative-infinite size would throw.
            if (rect.IsEmpty)
            {
                return rect;
            }
            else
            {
                // Shifts by the margin plus the header height. Example: a box at (0,0) with a 10
                // by 20 margin moves to (10, 60).
                return new Rect(rect.Left + m_Margin.Width, rect.Top + m_Margin.Height + headerHeight, rect.Width, rect.Height);
            }
        }
        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage page = paginator.GetPage(pageNumber);

            // Create a wrapper visual for transformation and add extras
            ContainerVisual vis = new ContainerVisual();

            // Draw the header for the page.
            DrawingVisual footer = new DrawingVisual();
            // The visual named footer draws the header. Its left image starts 40 past the left
            // margin, and its 275-wide right image ends two margins from the page's right edge.
            using (DrawingContext ctx = footer.RenderOpen())
            {
                VisualBrush footerBrush = new VisualBrush(new PrintHeaderLeft() { Width = 140, Height = headerHeight });
                ctx.DrawRectangle(footerBrush, null, new Rect(new Point(m_Margin.Width + 40, m_Margin.Height),
                    new Size(140, headerHeight)));
                // A new DateTime.Now is taken for each page, so each header shows the time that
                // page was rendered.
                footerBrush = new VisualBrush(new PrintHeaderRight() { DataContext = new {
                    Date =DateTime.Now }, Width = 275, Height = headerHeight });
                ctx.DrawRectangle(footerBrush, null, new Rect(new Point(m_PageSize.Width - 2 * m_Margin.Width - 275,
                                                              m_Margin.Height), new Size(275, headerHeight)));
            }

            // Create a drawing to contain content and annotations
            DrawingVisual title = new DrawingVisual();
            using (DrawingContext ctx = title.RenderOpen())
            {
                // draw content box background
                ctx.DrawRectangle(new SolidColorBrush(Colors.White), null, page.ContentBox);
            }
            vis.Children.Add(title);

            // Scale the page content and shift it so the header stays visible
            ContainerVisual zoom = new ContainerVisual();
            zoom.Children.Add(page.Visual);
            // Scales the content to 90% of its width and 95% of its height, then offsets it by 5%
            // of the content box. Example: a 773-wide box starts at 38.65 and is drawn 695.7 wide.
            zoom.Transform = new MatrixTransform(0.9, 0, 0, 0.95, 0.05 * page.ContentBox.Width, 0.05 * page.ContentBox.Height);

            // Draw the footer for the page
            DrawingVisual content = new DrawingVisual();
            using (DrawingContext ctx = content.RenderOpen())
            {
                FormattedText text = new FormattedText(
                    string.Format("{0} / {1}", pageNumber + 1, PageCount),
                    CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"),
                    12, Brushes.Black);

                ctx.DrawText(text, new Point((m_PageSize.Width - m_Margin.Width) / 2, m_PageSize.Height - m_Margin.Height - 50));
            }
            // Children are drawn in the order they are added: white background, then content, then
            // header, then footer on top.
            vis.Children.Add(zoom);
            vis.Children.Add(footer);
            vis.Children.Add(content);
            // Shifts the whole composition by one margin, on top of the offsets already used
            // inside it.
            vis.Transform = new TranslateTransform(m_Margin.Width, m_Margin.Height);

            // The page keeps the full printable size, while its bleed and content boxes move with
            // Move.
            return new DocumentPage(vis, m_PageSize, Move(page.BleedBox), Move(page.ContentBox));
        }

        // propagate the properties...

        public override bool IsPageCountValid { get { return paginator.IsPageCountValid; } }

        public override int PageCount { get { return paginator.PageCount; } }

        public override Size PageSize
        {
            get { return paginator.PageSize; }
            set { paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source { get { return paginator.Source; } }
    }
}
