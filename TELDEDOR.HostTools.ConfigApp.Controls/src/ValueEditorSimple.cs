/*
 * Chooses and builds the element editor for a single scalar value, driven by the metadata's simple
 * type and, for strings, its format text. The base Metadata setter assigns the metadata first and
 * then calls CreateElementEditor, so Metadata is already set when the switch reads it. The
 * returned flag becomes IsEditTypeKnown. A false result also makes the base control show its "not
 * yet supported" error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

using TELDEDOR.HostTools.Common.EngineFrameworkClr;
using TELDEDOR.HostTools.Common.Util;
using TELDEDOR.Hyd.ConfigurationTools;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public sealed partial class ValueEditorSimple : ValueEditorBase
    {
        #region Constructors 

        public ValueEditorSimple()
        {
            MessageHandler.DebugEntry();

            InitializeComponent();
            
            MessageHandler.DebugExit();
        }

        #endregion


        #region Disposal

        /// <summary>
        /// Releases this class's own designer container first. The base Dispose then releases the
        /// base controls and the font of the current element editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    
        #region Methods and properties


        #region Implementation of ValueEditorBase

        /// <summary>
        /// Create a <see cref="ElementEditorBase"/> to edit the value
        /// </summary>
        /// <returns>True if successfully created editotr, else false</returns>
        [SuppressMessage("Microsoft.Naming", "CA1712:AvoidTypeNamesInParameters", MessageId = "0#", Justification = "Need default edit control")]
        protected internal override bool CreateElementEditor()
        {
            MessageHandler.DebugEntry();

            // Stays null for any type the switch does not handle, and a null editor is what makes
            // the method return false.
            ElementEditorBase elementEditor = null;

            switch (this.Metadata.SimpleType)
            {
                case SimpleElementTypes.SimpleElementTypeString:
                    // A null or empty Format gets the same octet editor with a text view as an
                    // unrecognised format does.
                    if (!string.IsNullOrEmpty(Metadata.Format))
                    {
                        // Upper-casing makes the format match regardless of case, so "mac_addr"
                        // and "MAC_ADDR" both select the MAC case.
                        switch (Metadata.Format.ToUpperInvariant())
                        {
                            case "OCTET_STRING":
                                elementEditor = new ElementEditorStringOctet
                                                    {
                                                        Views = ElementEditorStringOctet.View.Text
                                                    };
                                break;

                            case "MAC_ADDR":
                                // Unlike the other octet cases, this one uses ":" as the separator
                                // and View.None instead of the text view.
                                elementEditor = new ElementEditorStringOctet(6, 6)
                                                    {
                                                        Separator = ":",
                                                        Views =
                                                            ElementEditorStringOctet.View.None
                                                    };
                                break;

                            case "UNICODE_STRING":
                                // Only the UNICODE_STRING format selects the Unicode editor. Every
                                // other string goes to an octet editor.
                                elementEditor = new ElementEditorStringUnicode();
                                break;

                            default:
                                elementEditor = new ElementEditorStringOctet
                                                    {
                                                        Views = ElementEditorStringOctet.View.Text
                                                    };
                                break;
                        }
                    }
                    else
                    {
                        elementEditor = new ElementEditorStringOctet { Views = ElementEditorStringOctet.View.Text };
                    }
                    break;

                case SimpleElementTypes.SimpleElementTypeULong:
                    // Unsigned types use ElementEditorUInt with a positive bit width: ULong gives
                    // 64, UInteger 32, UShort 16 and UChar 8.
                    elementEditor = new ElementEditorUInt() { FieldWidth = 64 };
                    break;

                case SimpleElementTypes.SimpleElementTypeUInteger:
                    elementEditor = new ElementEditorUInt() { FieldWidth = 32 };
                    break;

                case SimpleElementTypes.SimpleElementTypeUShort:
                    elementEditor = new ElementEditorUInt() { FieldWidth = 16 };
                    break;

                case SimpleElementTypes.SimpleElementTypeUChar:
                    elementEditor = new ElementEditorUInt() { FieldWidth = 8 };
                    break;

                case SimpleElementTypes.SimpleElementTypeLong:
                    // Signed types use ElementEditorInt with the width negated, so Long gives -64
                    // and Char gives -8.
                    elementEditor = new ElementEditorInt() { FieldWidth = -64 };
                    break;

                case SimpleElementTypes.SimpleElementTypeInteger:
                    elementEditor = new ElementEditorInt() { FieldWidth = -32 };
                    break;

                case SimpleElementTypes.SimpleElementTypeShort:
                    elementEditor = new ElementEditorInt() { FieldWidth = -16 };
                    break;

                case SimpleElementTypes.SimpleElementTypeChar:
                    elementEditor = new ElementEditorInt() { FieldWidth = -8 };
                    break;

                // Enum shares the default branch. It shows a modal error box, logs the text and
                // leaves elementEditor null, so the base control then also sets its error icon.
                case SimpleElementTypes.SimpleElementTypeEnum: // no longer used as enum are structs without fields
                default:
                    string errorText = string.Format(CultureInfo.InvariantCulture, "Need editor for {0}", Metadata.SimpleType);

                    MessageHandler.DebugBasicFormat("Error: {0}", errorText);
                    MessageBox.Show(errorText, AssemblyInfo.Title(), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    break;
            }

            if (elementEditor != null)
            {
                // AddElementEditor swaps out any earlier editor and passes it the metadata and a
                // monospaced font. It then hooks the value-changed and enter events so they reach
                // this control.
                this.AddElementEditor(elementEditor);
            }

            bool result = (elementEditor != null);

            MessageHandler.DebugExit(result);
            return (result);
        }

        #endregion

        #endregion

    }
}
