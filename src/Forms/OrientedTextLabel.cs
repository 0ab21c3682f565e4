/*
 * Label that paints its own text with GDI+ in one of three layouts: the whole string rotated about
 * the control's centre, or character by character along an arc or around a full circle. Each
 * property setter stores its value and invalidates the control, so OnPaint redraws from the
 * current angle, layout, direction and text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace RenmeRa.Forms
{
    /// <summary>
    /// label which can display a text depending on a rotated angle
    /// </summary>
    public class OrientedTextLabel : Label
    {
        #region Members

        private double _rotationAngle;
        private string _text;

        private Orientation _textOrientation;
        private Direction _textDirection;

        #endregion

        #region Constructor
        /// <summary>
        /// constructor with default values
        /// </summary>
        public OrientedTextLabel()
        {
            //default values
            _rotationAngle = 0;
            _textOrientation = Orientation.Rotate;
            // The defaults give whole-string rotation at zero degrees in a 105 by 12 pixel
            // control.
            Size = new System.Drawing.Size(105, 12);
        }
        #endregion

        #region Accessors

        /// <summary>
        /// get or set the angle for the rotation of the text
        /// </summary>
        [Category("Appearance"), Description("Rotation Angle")]
        public double RotationAngle
        {
            get { return _rotationAngle; }
            set
            {
                _rotationAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// get or set the kind of text orientation
        /// </summary>
        [Category("Appearance"), Description("Kind of Text Orientation")]
        public Orientation TextOrientation
        {
            get { return _textOrientation; }
            set
            {
                _textOrientation = value;
                Invalidate();
            }
        }

        [Category("Appearance"), Description("Direction of the Text")]
        public Direction TextDirection
        {
            get { return _textDirection; }
            set
            {
                _textDirection = value;
                Invalidate();
            }
        }

        /// <summary>
        /// get or set the text to be displayed
        /// </summary>
        [Category("Appearance"), Description("Display Text")]
        public override string Text
        {
            // The text lives in _text, which OnPaint draws; this setter does not update the base
            // Label text.
            get { return _text; }
            set
            {
                _text = value;
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// code for drawing the label
        /// </summary>
        /// <param name="e">event initiated by graphical environment</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base OnPaint is not called, so only the drawing below appears; one SolidBrush in
            // ForeColor paints every character.
            System.Drawing.Graphics g = e.Graphics;
            System.Drawing.Brush b = new System.Drawing.SolidBrush(ForeColor);
            float txtWidth, txtHeight;
            float dy;

            System.Drawing.SizeF sf = g.MeasureString(_text, Font);
            txtWidth = sf.Width;
            txtHeight = g.MeasureString(_text, Font).Height;

            // dy is the circle radius for the Arc and Circle layouts: 90 percent of half the
            // shorter side, so the 105 by 12 default gives 12 * 0.9 / 2 = 5.4 pixels.
            if (ClientRectangle.Width < ClientRectangle.Height)
                dy = ClientRectangle.Width * 0.9f / 2.0f;
            else
                dy = ClientRectangle.Height * 0.9f / 2.0f;

            switch (_textOrientation)
            {
                case Orientation.Arc:
                    float dphi;
                    // This is the angular step in radians between characters, so the whole string
                    // sweeps 2 * txtWidth / dy radians; for example, txtWidth 54, dy 5.4 and 10
                    // characters give a step of 2 radians.
                    dphi = (2 * txtWidth / dy) / _text.Length;
                    if (_textDirection == Direction.Clockwise)
                        for (int i = 0; i < _text.Length; i++)
                        {
                            // Moves the origin to the character's point on a circle of radius dy
                            // centred at (dy, dy); at angle 0 this is (0, dy), and rising angles
                            // move up and right. The loop below flips the sine sign, so its text
                            // runs downward instead.
                            g.TranslateTransform((float)(dy * (1 - System.Math.Cos((dphi * i) + ((_rotationAngle / 180) * System.Math.PI)))), (float)(dy * (1 - System.Math.Sin((dphi * i) + ((_rotationAngle / 180) * System.Math.PI)))));
                            // Turns the glyph to follow the tangent: -90 degrees at the start
                            // point, plus the base angle and the step converted back to degrees.
                            g.RotateTransform((float)(-90 + _rotationAngle + ((180 * dphi * i) / System.Math.PI)));
                            g.DrawString(_text[i].ToString(CultureInfo.CurrentUICulture), Font, b, 0, 0);
                            // Resetting after each character keeps the transforms from adding up
                            // across iterations.
                            g.ResetTransform();
                        }
                    else
                        for (int i = 0; i < _text.Length; i++)
                        {
                            g.TranslateTransform((float)(dy * (1 - System.Math.Cos((dphi * i) + ((_rotationAngle / 180) * System.Math.PI)))), (float)(dy * (1 + System.Math.Sin((dphi * i) + ((_rotationAngle / 180) * System.Math.PI)))));
                            g.RotateTransform((float)(-90 - _rotationAngle + ((-180 * dphi * i) / System.Math.PI)));
                            g.DrawString(_text[i].ToString(CultureInfo.CurrentUICulture), Font, b, 0, 0);
                            g.ResetTransform();
                        }
                    break;
                case Orientation.Circle:
                    if (_textDirection == Direction.Clockwise)
                        for (int i = 0; i < _text.Length; i++)
                        {
                            // This uses the same circle as the Arc layout, but the step is 2 pi
                            // divided by the character count, so the characters are spread evenly
                            // around the full circle; four characters sit a quarter turn apart.
                            g.TranslateTransform((float)(dy * (1 - System.Math.Cos((((2 * System.Math.PI) / _text.Length) * i) + ((_rotationAngle / 180) * System.Math.PI)))), (float)(dy * (1 - System.Math.Sin((((2 * System.Math.PI) / _text.Length) * i) + ((_rotationAngle / 180) * System.Math.PI)))));
                            g.RotateTransform(-90 + (float)_rotationAngle + (360 / _text.Length) * i);
                            g.DrawString(_text[i].ToString(CultureInfo.CurrentUICulture), Font, b, 0, 0);
                            g.ResetTransform();
                        }
                    else
                        for (int i = 0; i < _text.Length; i++)
                        {
                            g.TranslateTransform((float)(dy * (1 - System.Math.Cos((((2 * System.Math.PI) / _text.Length) * i) + ((_rotationAngle / 180) * System.Math.PI)))), (float)(dy * (1 + System.Math.Sin((((2 * System.Math.PI) / _text.Length) * i) + ((_rotationAngle / 180) * System.Math.PI)))));
                            g.RotateTransform(-90 - (float)_rotationAngle - (360 / _text.Length) * i);
                            g.DrawString(_text[i].ToString(CultureInfo.CurrentUICulture), Font, b, 0, 0);
                            g.ResetTransform();
                        }
                    break;
                case Orientation.Rotate:
                    double rad;
                    rad = ((_rotationAngle / 180) * System.Math.PI);
                    // Offsets the origin so the rotated text box is centred. At 0 degrees the
                    // origin is ((Width - txtWidth) / 2, (Height - txtHeight) / 2). At 90 degrees
                    // it is ((Width + txtHeight) / 2, (Height - txtWidth) / 2), because the text
                    // then runs downward and extends left by its height.
                    g.TranslateTransform((ClientRectangle.Width + (float)(txtHeight * System.Math.Sin(rad)) - (float)(txtWidth * System.Math.Cos(rad))) / 2, (ClientRectangle.Height - (float)(txtHeight * System.Math.Cos(rad)) - (float)(txtWidth * System.Math.Sin(rad))) / 2);
                    g.RotateTransform((float)_rotationAngle);
                    g.DrawString(_text, Font, b, 0, 0);
                    g.ResetTransform();
                    break;
            }
        }
    }
}
