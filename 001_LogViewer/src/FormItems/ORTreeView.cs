using System.Drawing;
using System.Windows.Forms;

namespace LogViewer.FormItems
{
    /// <summary>
    /// Tree view that draws its own nodes when DrawMode is OwnerDrawAll: the node's ImageIndex
    /// image (SelectedImageIndex is not used), its text and a full-row selection. A node without
    /// text is a spacer and draws nothing.
    /// </summary>
    public class ORTreeView : TreeView
    {
        private const int MARGIN = 3;

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (DrawMode != TreeViewDrawMode.OwnerDrawAll || e.Node == null || e.Bounds.IsEmpty)
            {
                base.OnDrawNode(e);
                return;
            }

            Rectangle row = new Rectangle(0, e.Bounds.Y, ClientSize.Width, e.Bounds.Height);
            bool selected = (e.State & TreeNodeStates.Selected) != 0 && !string.IsNullOrEmpty(e.Node.Text);
            Color back = selected ? (Focused ? SystemColors.Highlight : SystemColors.Control) : BackColor;
            Color fore = (selected && Focused) ? SystemColors.HighlightText : ForeColor;

            using (Brush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, row);
            }
            if (string.IsNullOrEmpty(e.Node.Text)) return;

            int x = MARGIN + e.Node.Level * Indent;
            if (ImageList != null && e.Node.ImageIndex >= 0 && e.Node.ImageIndex < ImageList.Images.Count)
            {
                ImageList.Draw(e.Graphics, x, row.Y + (row.Height - ImageList.ImageSize.Height) / 2, e.Node.ImageIndex);
                x += ImageList.ImageSize.Width + MARGIN;
            }

            Rectangle textRect = new Rectangle(x, row.Y, row.Right - x, row.Height);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, textRect, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
