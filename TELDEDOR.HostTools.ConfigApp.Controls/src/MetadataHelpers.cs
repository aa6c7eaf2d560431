/*
 * Writes an indented debug trace of a Metadata object through MessageHandler, and provides two
 * small lookups: the framework's last error text and a name to display. The public Dump(Metadata)
 * starts at an empty indent and hands off to the indented overload. That overload logs the scalar
 * properties, then the table indexes and, when present, the details, whose enum maps and struct
 * fields are passed to the matching private overloads. Each list and dictionary overload widens
 * the indent it receives by INDENTATION_SIZE spaces, so every level of nesting appears one step
 * further right. The class holds no state: its methods and property are static, and the private
 * constructor prevents instances.
 */
namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    using TELDEDOR.HostTools.Common.EngineFrameworkClr;
    using TELDEDOR.Hyd.ConfigurationTools;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Metadata helper class.
    /// </summary>
    public sealed class MetadataHelpers
    {
        /// <summary>
        /// Increments of indentation level.
        /// </summary>
        private const int INDENTATION_SIZE = 1;

        #region Methods

        /// <summary>
        /// Dumps the default values.
        /// </summary>
        /// <param name="defaultValues">Default values.</param>
        /// <param name="indent">Indentation increment.</param>
        private static void Dump(List<object> defaultValues, string indent)
        {
            MessageHandler.DebugEntry();

            // Widening happens before the count line, so the count and each value sit one step
            // deeper than the parent's lines. The += only reassigns this local string, so the
            // caller's indent is unchanged on return.
            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);
            // A null list logs a single "No Default Values" line instead of failing. An empty list
            // logs a count of 0 and no value lines.
            if (defaultValues != null)
            {
                MessageHandler.DebugEnhancedFormat("{0}Num Default Values={1}", indent, defaultValues.Count);
                foreach (var value in defaultValues)
                {
                    MessageHandler.DebugEnhancedFormat("{0}Default value={1}", indent, value);
                }
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No Default Values", indent);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the enums.
        /// </summary>
        /// <param name="enumValues">The enum values.</param>
        /// <param name="indent">Indentations to append to each line.</param>
        private static void Dump(Dictionary<string, int> enumValues, string indent)
        {
            MessageHandler.DebugEntry();

            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);
            // Null and empty maps are handled as in the default-values overload: null gives one
            // "No Enums" line, and empty gives a count of 0.
            if (enumValues != null)
            {
                MessageHandler.DebugEnhancedFormat("{0}Num Enums={1}", indent, enumValues.Count);
                foreach (var kvpair in enumValues)
                {
                    MessageHandler.DebugEnhancedFormat("{0}Enum key={1}, value={2}", indent, kvpair.Key, kvpair.Value);
                }
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No Enums", indent);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the enums.
        /// </summary>
        /// <param name="enumValues">The enum values.</param>
        /// <param name="indent">Indentations to append to each line.</param>
        private static void Dump(Dictionary<string, uint> enumValues, string indent)
        {
            MessageHandler.DebugEntry();

            // The output is identical to the int overload. A separate overload is needed because a
            // Dictionary<string, uint> cannot be passed where a Dictionary<string, int> is
            // expected.
            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);
            if (enumValues != null)
            {
                MessageHandler.DebugEnhancedFormat("{0}Num Enums={1}", indent, enumValues.Count);
                foreach (var kvpair in enumValues)
                {
                    MessageHandler.DebugEnhancedFormat("{0}Enum key={1}, value={2}", indent, kvpair.Key, kvpair.Value);
                }
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No Enums", indent);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the struct field meta-data.
        /// </summary>
        /// <param name="structFields">Metadata for the fields of the struct.</param>
        /// <param name="indent">Indentations to append to each line.</param>
        private static void Dump(List<StructField> structFields, string indent)
        {
            MessageHandler.DebugEntry();

            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);
            // A null list logs "No Struct fields" rather than throwing, so struct metadata without
            // fields still dumps.
            if (structFields != null)
            {
                MessageHandler.DebugEnhancedFormat("{0}Num Struct Fields={1}", indent, structFields.Count);
                foreach (var structField in structFields)
                {
                    MessageHandler.DebugEnhancedFormat("{0}LSB={1}, Width={2}", indent, structField.ElemLsbBitPos, structField.ElemBitWidth);
                    // Each field's MetaData goes to whichever Dump overload matches its type, at
                    // this already widened indent. Any overload that widens again therefore places
                    // the field's details one step deeper than its LSB/Width line.
                    Dump(structField.MetaData, indent);
                }
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No Struct fields", indent);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the table index meta-data.
        /// </summary>
        /// <param name="tableIndexes">Metadata for the indexes of the table.</param>
        /// <param name="indent">Indentations to append to each line.</param>
        private static void Dump(List<TableIndex> tableIndexes, string indent)
        {
            MessageHandler.DebugEntry();
            // Like the other list overloads, a null list logs one line and an empty list logs a
            // count of 0.
            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);
            if (tableIndexes != null)
            {
                MessageHandler.DebugEnhancedFormat("{0}Num Table indexes={1}", indent, tableIndexes.Count);
                foreach (var tableIndex in tableIndexes)
                {
                    MessageHandler.DebugEnhancedFormat("{0}Min={1}, Max={2}", indent, tableIndex.Min, tableIndex.Max);
                    // The index's enum map is logged through the int- or uint-valued overload that
                    // matches its type. That overload adds one more step, so enum entries sit
                    // below their Min/Max line.
                    Dump(tableIndex.Enums, indent);
                }
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No Table index fields", indent);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the specified meta data details.
        /// </summary>
        /// <param name="metadataDetails">The meta data details.</param>
        /// <param name="indent">Indentations to append to each line.</param>
        private static void Dump(MetadataDetails metadataDetails, string indent)
        {
            MessageHandler.DebugEntry();

            // No indent is added here and metadataDetails is not null-checked. The caller at the
            // Details branch checks for null, and the two list/dictionary overloads add their own
            // indent step.
            Dump(metadataDetails.Enums, indent);
            Dump(metadataDetails.StructFields, indent);

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the specified metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="indent">The indentation.</param>
        public static void Dump(Metadata metadata, string indent)
        {
            MessageHandler.DebugEntry();

            // The name is printed at the caller's indent before widening, so it serves as a
            // heading for the property lines below. Example: from Dump(Metadata), the name is at
            // column 0, the properties at one space, and the table index count at two spaces.
            MessageHandler.DebugEnhancedFormat("{0}{1}", indent, metadata.Name);
            indent += new string(' ', MetadataHelpers.INDENTATION_SIZE);

            MessageHandler.DebugEnhancedFormat("{0}Label={1}", indent, metadata.Label);
            MessageHandler.DebugEnhancedFormat("{0}MetadataType={1}", indent, metadata.MetadataType);
            MessageHandler.DebugEnhancedFormat("{0}ElementType={1}", indent, metadata.SimpleType);
            MessageHandler.DebugEnhancedFormat("{0}Access rights={1}", indent, metadata.AccessRight);
            MessageHandler.DebugEnhancedFormat("{0}Format={1}", indent, metadata.Format);
            MessageHandler.DebugEnhancedFormat("{0}IsArray={1}", indent, metadata.IsArray);
            MessageHandler.DebugEnhancedFormat("{0}IsInternal={1}", indent, metadata.IsInternal);
            MessageHandler.DebugEnhancedFormat("{0}Max={1}", indent, metadata.Max);
            MessageHandler.DebugEnhancedFormat("{0}Min={1}", indent, metadata.Min);
            MessageHandler.DebugEnhancedFormat("{0}Oid={1}", indent, metadata.Oid);
            MessageHandler.DebugEnhancedFormat("{0}Psid={1}", indent, metadata.Psid);
            MessageHandler.DebugEnhancedFormat("{0}Uid={1}", indent, metadata.Uid);
            MessageHandler.DebugEnhancedFormat("{0}NumIndexes={1}", indent, metadata.NumIndexes);
            // This call runs even when TableIndexes is null; that overload then logs "No Table
            // index fields".
            Dump(metadata.TableIndexes, indent);

            // Details is checked here because Dump(MetadataDetails) dereferences it without a
            // check.
            if (metadata.Details != null)
            {
                Dump(metadata.Details, indent);
            }
            else
            {
                MessageHandler.DebugEnhancedFormat("{0}No details", indent);
            }

            MessageHandler.DebugEnhancedFormat("{0}SourceReference={1}", indent, metadata.SourceReference);
            MessageHandler.DebugEnhancedFormat("{0}Description={1}", indent, metadata.Description);
            MessageHandler.DebugEnhancedFormat("{0}DescriptionInternal={1}", indent, metadata.DescriptionInternal);
            MessageHandler.DebugEnhancedFormat("{0}Units={1}", indent, metadata.Units);

            // The empty line separates one metadata dump from the next in the debug output.
            MessageHandler.DebugEnhanced(string.Empty);

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Dumps the specified metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        public static void Dump(Metadata metadata)
        {
            MessageHandler.DebugEntry();

            // Starting from an empty indent puts the top-level name at column 0, with each nested
            // level one space further in.
            Dump(metadata, string.Empty);

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// The last framework error.
        /// </summary>
        public static string LastFrameworkError
        {
            get
            {
                MessageHandler.DebugEntry();
                var errorInformation = string.Empty;
                // The framework fills the string through the ref argument. A null or empty result
                // is replaced by a fixed message below, so the property always returns non-empty
                // text.
                Framework.GetLastError(ref errorInformation);
                if (string.IsNullOrEmpty(errorInformation))
                {
                    errorInformation = "No error information provided";
                }

                MessageHandler.DebugEnhancedFormat("LastFrameworkError: {0}", errorInformation);
                MessageHandler.DebugExit(errorInformation);
                return errorInformation;
            }
        }

        /// <summary>
        /// Returns the metadata's type displayed name.
        /// </summary>
        /// <param name="metadata">Metadata of the interested field.</param>
        /// <returns>The label if it is available, else the name.</returns>
        public static string DisplayName(Metadata metadata)
        {
            MessageHandler.DebugEntry();

            // Label is preferred, and a null or empty Label falls back to Name. For example, Label
            // "" with Name "Gain" yields "Gain", while Label "Gain (dB)" yields "Gain (dB)".
            var displayedName = string.IsNullOrEmpty(metadata.Label) ? metadata.Name : metadata.Label;

            MessageHandler.DebugExit(displayedName);
            return displayedName;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="MetadataHelpers"/> class.
        /// </summary>
        private MetadataHelpers()
        {
            // The body only traces entry and exit. Being private, the constructor keeps the class
            // from being instantiated outside itself.
            MessageHandler.DebugEntry();
            MessageHandler.DebugExit();
        }

        #endregion // Methods
    }
}
