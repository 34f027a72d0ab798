// Stand-in for Syncfusion.Presentation (not served here): the members DOCGEN calls, on DocumentFormat.OpenXml (pptx only).
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using A = DocumentFormat.OpenXml.Drawing;

namespace Syncfusion.Presentation
{
    public static class Presentation
    {
        public static IPresentation Open(string file) { return new IPresentation(file); }
    }

    public class IPresentation
    {
        PresentationDocument doc;

        internal IPresentation(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            MemoryStream data = new MemoryStream();
            data.Write(bytes, 0, bytes.Length);
            doc = PresentationDocument.Open(data, true);
        }

        public ICustomDocumentProperties CustomDocumentProperties => new ICustomDocumentProperties(doc);

        public ITextSelection[] FindAll(string text, bool matchCase, bool wholeWord)
        {
            // wholeWord is ignored, and a match must lie inside one text element, while Syncfusion
            // honours whole-word search.
            System.StringComparison cmp = matchCase ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase;
            return doc.PresentationPart.SlideParts.SelectMany(s => s.Slide.Descendants<A.Text>())
                .Where(t => t.Text.IndexOf(text, cmp) >= 0).Select(t => new ITextSelection(t, text, cmp)).ToArray();
        }

        public void Save(string file) { doc.Clone(file).Dispose(); }
    }

    public class ICustomDocumentProperties
    {
        PresentationDocument doc;
        internal ICustomDocumentProperties(PresentationDocument doc) { this.doc = doc; }

        public IDocCustomProperty this[string name] =>
            new IDocCustomProperty { Property = doc.CustomFilePropertiesPart?.Properties.Elements<CustomDocumentProperty>().FirstOrDefault(p => p.Name == name) };

        // returns the property that is there, else a new one
        public IDocCustomProperty Add(string name)
        {
            CustomFilePropertiesPart part = doc.CustomFilePropertiesPart ?? doc.AddCustomFilePropertiesPart();
            if (part.Properties == null) part.Properties = new Properties();
            if (this[name].Property == null)
                part.Properties.AppendChild(new CustomDocumentProperty(new VTLPWSTR(""))
                {
                    FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}",
                    PropertyId = part.Properties.Elements<CustomDocumentProperty>().Count() + 2,
                    Name = name
                });
            return this[name];
        }
    }

    public class IDocCustomProperty
    {
        internal CustomDocumentProperty Property;
        public string Value { set { Property.RemoveAllChildren(); Property.AppendChild(new VTLPWSTR(value)); } }
    }

    public class ITextSelection
    {
        A.Text text;
        string found;
        System.StringComparison cmp;
        internal ITextSelection(A.Text text, string found, System.StringComparison cmp) { this.text = text; this.found = found; this.cmp = cmp; }

        public ITextPart GetAsOneTextPart() { return new ITextPart(this); }

        internal void Replace(string value)
        {
            int i = text.Text.IndexOf(found, cmp);
            if (i >= 0) text.Text = text.Text.Substring(0, i) + value + text.Text.Substring(i + found.Length);
        }
    }

    public class ITextPart
    {
        ITextSelection selection;
        internal ITextPart(ITextSelection selection) { this.selection = selection; }
        public string Text { set { selection.Replace(value); } }
    }
}
