/*
 * Converts between stored note data and a FlowDocument with embedded hand views. Loading parses
 * the saved XAML and re-inserts a HandView for each noted hand at its recorded offset from the
 * document start. Saving records each view's hand history text and offset, removes the views, then
 * serializes what remains, so the document passed in loses its hand views. The player alias given
 * to the constructor chooses the nickname each recreated view is built with.
 */
using Common;
using ZenreVex.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;
using ZenreVex.ParseAndProcess;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>, IConverter<FlowDocument, NoteBoxData>
    {
        private readonly PlayerAliasKey _playerAlias;

        public NoteDocumentConverter(PlayerAliasKey playerAlias)
        {
            _playerAlias = playerAlias;
        }

        public FlowDocument Convert(NoteBoxData data)
        {
            FlowDocument result = null;
            // Null data yields a new empty document.
            if (data == null)
                return new FlowDocument();
            else
            {
                result = (FlowDocument)XamlReader.Parse(data.DocumentsXaml);
            }

            //insert hand
            foreach (var notedHand in data.NotedHands)
            {
                // Histories that fail to parse into a Hand are skipped without error.
                Hand hand = Hand.FromHandHistory(new StringBuilder(notedHand.Hh));

                if (hand != null)
                    InsertHandView(result, notedHand.OffsetIndex, hand);
            }

            return result;
        }

        public NoteBoxData Convert(FlowDocument doc)
        {
            NoteBoxData data = new NoteBoxData();
            // Removal is deferred until after the scan, because changing Inlines while enumerating
            // them would break the enumeration.
            List<Tuple<Paragraph, Inline>> inlinesToDelete =
                new List<Tuple<Paragraph, Inline>>();

            //Search all hand views on document
            foreach (Paragraph p in doc.Blocks.OfType<Paragraph>())
            {
                foreach (InlineUIContainer inline in p.Inlines.OfType<InlineUIContainer>())
                {
                    // The offset is the symbol count from the document start to the container's
                    // content start.
                    if (inline.Child is HandView)
                    {
                        //add involved notedHands to list
                        data.NotedHands.Add(new NotedHand()
                        {
                            Hh = (inline.Child as HandView).Hand.HH.ToString(),
                            OffsetIndex = doc.ContentStart.GetOffsetToPosition(inline.ContentStart)
                        });
                        //mark this hand view for deleting from notebox
                        inlinesToDelete.Add(new Tuple<Paragraph, Inline>(p, inline));
                    }
                }
            }

            // Removing the views leaves only text and formatting for XamlWriter to serialize.
            foreach (Tuple<Paragraph, Inline> tuple in inlinesToDelete)
            {
                tuple.Item1.Inlines.Remove(tuple.Item2);
            }

            //save document
            data.DocumentsXaml = XamlWriter.Save(doc);

            return data;
        }

        void InsertHandView(FlowDocument doc, int offsetIndex, Hand hand)
        {
            // An offset beyond the content gives a null pointer, which sends the view to the root
            // paragraph.
            TextPointer pointer = doc.ContentStart.GetPositionAtOffset(offsetIndex);

            // Same three placement cases as NoteBox.InsertHand, but without the spacer run, line
            // break or caret move.
            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
            {
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline,
                    new InlineUIContainer(new HandView(hand, hand.FindPlayer(_playerAlias)?.Nickname)));
            }
            else if (pointer == null || pointer.Paragraph == null)
            {
                InlineUIContainer container = new InlineUIContainer(new HandView(hand, hand.FindPlayer(_playerAlias)?.Nickname));
                GetRootPar(doc).Inlines.Add(container);
            }
            else
            {
                pointer.Paragraph.Inlines.Add(new HandView(hand, hand.FindPlayer(_playerAlias)?.Nickname));
            }
        }

        /// <summary>
        /// Gets root paragraph of document for inserting hand views in.
        /// </summary>
        Paragraph GetRootPar(FlowDocument doc)
        {
            // Picks the first Paragraph, or appends a new one when the document has none.
            Paragraph para = doc.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (para == null)
            {
                para = new Paragraph();
                doc.Blocks.Add(para);
            }
            return para;
        }
    }
}
