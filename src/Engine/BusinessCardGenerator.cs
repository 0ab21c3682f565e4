using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Redemption;

namespace RenmeRa.Engine
{
    /// <summary>
    /// Draws a business card image of a contact from its own fields, for hosts whose contact item
    /// cannot save one (Outlook before 2007).
    /// </summary>
    public class BusinessCardGenerator : IDisposable
    {
        private const int CardWidth = 360;
        private const int Margin = 12;

        private RDOContactItem _contactItem;

        /// <summary>
        /// The contact stays owned by the caller. The session is accepted for the callers' sake;
        /// every field drawn is read from the contact itself.
        /// </summary>
        public BusinessCardGenerator(RDOContactItem contactItem, RDOSession session)
        {
            if (contactItem == null)
                throw new ArgumentNullException("contactItem");
            _contactItem = contactItem;
        }

        /// <summary>
        /// Writes the card as a PNG file: the name in bold, then job title, company, e-mail
        /// addresses, telephone numbers, business address and web page, each when set.
        /// </summary>
        public void SaveBusinessCardImage(string filename)
        {
            if (_contactItem == null)
                throw new ObjectDisposedException("BusinessCardGenerator");

            var lines = new List<string>();
            AddLine(lines, _contactItem.JobTitle);
            AddLine(lines, _contactItem.CompanyName);
            AddLine(lines, _contactItem.Email1Address);
            AddLine(lines, _contactItem.Email2Address);
            AddLine(lines, _contactItem.Email3Address);
            AddLine(lines, _contactItem.BusinessTelephoneNumber);
            AddLine(lines, _contactItem.MobileTelephoneNumber);
            AddLine(lines, _contactItem.HomeTelephoneNumber);
            AddLine(lines, _contactItem.BusinessFaxNumber);
            if (!string.IsNullOrEmpty(_contactItem.BusinessAddress))
                foreach (var addressLine in _contactItem.BusinessAddress.Replace("\r\n", "\n").Split('\n'))
                    AddLine(lines, addressLine);
            AddLine(lines, string.IsNullOrEmpty(_contactItem.WebPage) ? _contactItem.BusinessHomePage : _contactItem.WebPage);

            using (var nameFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
            using (var textFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular))
            {
                int nameHeight = (int)Math.Ceiling(nameFont.GetHeight());
                int lineHeight = (int)Math.Ceiling(textFont.GetHeight());
                int height = Math.Max(120, 2 * Margin + nameHeight + 6 + lines.Count * lineHeight);

                using (var bitmap = new Bitmap(CardWidth, height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.White);
                        graphics.DrawRectangle(Pens.Gray, 0, 0, CardWidth - 1, height - 1);

                        var textArea = new RectangleF(Margin, Margin, CardWidth - 2 * Margin, nameHeight);
                        graphics.DrawString(_contactItem.FullName ?? string.Empty, nameFont, Brushes.Black, textArea);

                        float y = Margin + nameHeight + 6;
                        foreach (var line in lines)
                        {
                            graphics.DrawString(line, textFont, Brushes.DimGray, new RectangleF(Margin, y, CardWidth - 2 * Margin, lineHeight));
                            y += lineHeight;
                        }
                    }
                    bitmap.Save(filename, ImageFormat.Png);
                }
            }
        }

        private static void AddLine(List<string> lines, string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Trim().Length > 0)
                lines.Add(text.Trim());
        }

        public void Dispose()
        {
            _contactItem = null;
        }
    }
}
