/*
 * Base panel for the info tiles: it stores a sort order and, on every Paint, draws a vertical line
 * at the left edge of each panel a subclass has registered through SetPanelsToPaint. Resizing
 * repaints the control, and subclasses override UpdateStatusLabels to refresh their text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.SMS
{
    public class RdeLoggerInfoControl : UserControl
    {
        public RdeLoggerInfoControl(int order)
        {
            _order = order;
            Paint += RdeLoggerInfoControl_Paint;
            Resize += RdeLoggerInfoControl_Resize;
        }

        public int GetOrder()
        {
            return _order;
        }

        protected virtual void UpdateStatusLabels()
        {
        }

        protected void SetPanelsToPaint(List<Panel> panelsToPaint)
        {
            _panelsToPaint = panelsToPaint;
        }

        private void RdeLoggerInfoControl_Paint(object sender, PaintEventArgs e)
        {
            // A control with order 0 never gets the line, and nothing is drawn before a subclass
            // has called SetPanelsToPaint.
            if (_order ==0 || _panelsToPaint == null)
            {
                return;
            }
            foreach (var panel in _panelsToPaint)
            {
                Graphics g = panel.CreateGraphics();
                Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                // The line runs from (0,0) to (0,Height): a one-pixel opaque black stroke down the
                // panel's left side.
                panel.CreateGraphics().DrawLine(p, 0, 0, 0, panel.Height);
            }
        }

        private void RdeLoggerInfoControl_Resize(object sender, EventArgs e)
        {
            // Invalidate raises Paint again, so the lines follow the panels' new heights.
            Invalidate();
        }

        private List<Panel> _panelsToPaint;
        private int _order;
    }
} 
