using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;


namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// Creates fields for individual struct member - used when no struct specific "editor" has been
    /// found and the struct definition is used to create the fields.  The fields here bind and convert
    /// the struct data field to PSTOOLS data types and conversions, implemented for each data type and
    /// different editors
    /// </summary>
    public sealed class StructEditorGeneric : StructEditorBase
    {
        /// <summary>
        /// mBlankRows counts brace rows laid out so far. mControlMap maps editor names to the
        /// dictionaries holding their fields and is rebuilt by each SetValue.
        /// </summary>
        private Int32 mBlankRows;
        private Dictionary<String, Object> mStructValues;
        private Dictionary<String, Dictionary<String, Object>> mControlMap;

        #region Private implementation

        /*------------------------------------------------------------------
        // Constants
        //------------------------------------------------------------------*/

        private const Int32 STRUCT_BASE_X = 10;
        private const Int32 STRUCT_BASE_Y = 0;
        private const Int32 STRUCT_INDENT_SIZE = 20;
        private const Int32 STRUCT_LABEL_CTRL_HEIGHT = 13;
        private const Int32 STRUCT_LABEL_CTRL_WIDTH = 33;
        private const Int32 STRUCT_EDIT_CTRL_HEIGHT = 25;
        private const Int32 STRUCT_EDIT_CTRL_WIDTH = 115;
        /// <summary>
        /// A row is one pixel taller than an edit control, so stacked editors do not overlap.
        /// </summary>
        private const Int32 STRUCT_ROW_HEIGHT = 26;
        private const String AddedCtrlPrefix = @"add_generic_";

        /*------------------------------------------------------------------
        // Private methods
        //------------------------------------------------------------------*/

        private String NameForEditCtrl(Int32 aRow)
        {
            // Edit controls are named only by row number, so AddAndFillControls and
            // ReadFromControls must count rows in exactly the same order, or values land in the
            // wrong field.
            return String.Format(@"{0}edit{1}", AddedCtrlPrefix, aRow);
        }
        private String NameForLabelCtrl(Int32 aRow)
        {
            return String.Format(@"{0}label{1}", AddedCtrlPrefix, aRow);
        }
        private Int32 LocationX(Int32 aIndentLevel)
        {
            // Each indent level moves the control 20 px right. Example: level 2 gives x = 50.
            return STRUCT_BASE_X + (aIndentLevel * STRUCT_INDENT_SIZE);
        }
        private Int32 LocationY(Int32 aRow)
        {
            // Brace labels and field editors share one vertical grid. Example: the first field
            // with mBlankRows 1 and aRow 1 gives y = 26, and the closing brace with mBlankRows 2
            // and aRow 1 gives y = 52.
            return (mBlankRows+ aRow-1)*STRUCT_ROW_HEIGHT;
        }

        /// <summary>
        /// Returns the element width in bits. Int16, Uint16 and any unlisted type take the default
        /// of 16. A result of 0 means there is no fixed width.
        /// </summary>
        private Int32 BitsForSimpleType(SimpleElementTypes aSimpleType)
        {
            Int32 bits = 16;
            switch (aSimpleType)
            {
                case SimpleElementTypes.Int8:
                case SimpleElementTypes.Uint8:
                    bits = 8;
                    break;
                case SimpleElementTypes.Int32:
                case SimpleElementTypes.Uint32:
                    bits = 32;
                    break;
                case SimpleElementTypes.Int64:
                case SimpleElementTypes.Uint64:
                    bits = 64;
                    break;
                case SimpleElementTypes.Boolean: // bools are turned into ints or uints
                case SimpleElementTypes.StringUnicode: // for strings, this function calculates the max length
                    bits = 0;
                    break;
                default:
                    bits = 16;
                    break;
            }
            return bits;
        }

        // determine how many elements are expected in the field - for arrays this will
        // either be the existing number of elements i.e. the number of values provided,
        // else it will be the maximum number allowed in the array. For non-arrays it
        // will always be one
        private Int32 NoOfValsExpectedInField(StructField aField)
        {
            Int32 noOfValsExpected = 1;
            if (aField.MetaData.IsArray)
            {
                // Boolean and StringUnicode return 0 bits, so arrays of these show a single
                // editor.
                Int32 bitsPerElem = BitsForSimpleType(aField.MetaData.SimpleType);
                if (bitsPerElem > 0)
                {
                    // Example: ElemBitWidth 96 with Int32 elements gives 3. The result is then
                    // clamped to the array length limits, and the minimum is checked first.
                    noOfValsExpected = aField.ElemBitWidth / bitsPerElem;
                    if (noOfValsExpected < aField.MetaData.ArrayMinLength)
                    {
                        noOfValsExpected = aField.MetaData.ArrayMinLength;
                    }
                    else if (noOfValsExpected > aField.MetaData.ArrayMaxLength)
                    {
                        noOfValsExpected = aField.MetaData.ArrayMaxLength;
                    }
                }
            }
            return noOfValsExpected;
        }
        
        // delete all the added controls on this panel. They will be re-created when the value
        // is set
        private void DeleteAddedControls()
        {
            MessageHandler.DebugEntry();
            // The loop runs backwards because removing a control shifts the indexes of the ones
            // after it.
            for (Int32 i = Controls.Count - 1; i >= 0; i--)
            {
                Control ctrl = Controls[i];
                // Only controls created here carry the prefix, so controls from the designer are
                // kept.
                if (ctrl.Name.StartsWith(AddedCtrlPrefix))
                {
                    Controls.Remove(ctrl);
                    ctrl.Dispose();
                }
            }
            MessageHandler.DebugExit();
        }

        // Controls in an editor need to be aligned vertically under the label i.e. if lots
        // of struct and array elements, the structure might look like:
        //
        // {  // description for entire struct
        //     {
        //        {
        //           somefielddesrip1=<enum display for field1>
        //        }
        //        {
        //            somefielddesrip2 = <int display field2>
        //        }
        //        {   
        //            {
        //                somedescrip[0] = <int display array element 0 of field 3>
        //            }
        //            {
        //                somedescrip[1] = <int display array element 1 of field 3>
        //            }
        //        }
        //     } // end of single array element of field 3
        // } // end of entire structure

        // goes through the entire structure, either creating the controls for each field
        // or finding the existing ones, and fills them with the field values
        private void AddAndFillControls(bool aCreating, Object aStructValues, Metadata aMetadata, ref Int32 aIndentLevel, ref Int32 aRow)
        {
            MessageHandler.DebugEntry();

            // create and or fill struct elements
            if (aMetadata.MetadataType == MetadataTypes.Struct)
            {
                // add opening { to the label side
                mBlankRows++;
                String nameForLabelCtrl = NameForLabelCtrl(mBlankRows);
                String comment = aMetadata.Name;
                if (aCreating)
                {
                    Label label = new Label();
                    label.AutoSize = true;
                    // The +6 offset lines the short label text up with the taller editors next to
                    // it.
                    label.Location = new System.Drawing.Point(LocationX(aIndentLevel), LocationY(aRow) + 6); // vertical offset here because the label is short and editors are tall
                    label.Name = nameForLabelCtrl + @"a";
                    label.Text = @"{ // " + comment;
                    Controls.Add(label);        
                }
                // add the items within { ... }
                aIndentLevel++;
                // The value must be a Dictionary<String, Object> or null. Any other object throws
                // InvalidCastException.
                Dictionary<String, Object> structValues = (Dictionary<String, Object>)aStructValues;
                foreach (StructField structField in aMetadata.Details.StructFields) 
                {		
                    String fieldName = structField.MetaData.Name;
                    // The indexer throws KeyNotFoundException when the dictionary has no entry for
                    // a field named in the metadata.
                    Object structFieldValue = structValues == null ? null : structValues[fieldName];
                    Type tFieldVal = structFieldValue == null ? null : structFieldValue.GetType();
                    Int32 noOfValsExpected = NoOfValsExpectedInField(structField);
                    if (structField.MetaData.IsArray)
                    {
                        // Array elements sit one level deeper than the field itself, and this is
                        // undone after the loop.
                        aIndentLevel++;
                        // in the case of an array of structs, the size of the elements in the array
                        // are determined by the maximum width of the fields in the struct
                        if (structField.MetaData.MetadataType == MetadataTypes.Struct)
                        {
                            // Each struct element takes the highest bit any of its fields reaches,
                            // and at least 8. Example: fields at bits 0..3 and 4..15 give 16, and
                            // ElemBitWidth 64 then gives 4 elements. This count is not clamped to
                            // ArrayMinLength or ArrayMaxLength.
                            Int32 structWidth = 8;
                            foreach (StructField fld in structField.MetaData.Details.StructFields)
                            {
                                Int32 widthReqd = fld.ElemLsbBitPos + fld.ElemBitWidth;
                                if (widthReqd > structWidth)
                                {
                                    structWidth = widthReqd;
                                }
                            }
                            // Integer division, so any leftover bits are ignored. A zero
                            // ElemBitWidth gives no elements.
                            noOfValsExpected = structField.ElemBitWidth / structWidth;
                        }
                    }
                    for(Int32 i=0;i<noOfValsExpected;i++)
                    {
                        Object structFieldValue2 = structFieldValue;
                        // Only an Object[] is indexed per element. Any other value, including
                        // null, is passed unchanged to every iteration.
                        if (tFieldVal == typeof(Object[]))
                        {
                            // Elements past the end of the supplied array get null, so while
                            // building their editors are left without a value.
                            if (i<((Object[])structFieldValue).Length)
                            {  
                                structFieldValue2 = ((Object[])structFieldValue)[i];
                                // Array elements can be stored as KeyValuePair entries, which is
                                // the form ReadFromControls writes back, so the pair is unwrapped
                                // to its Value.
                                if (structFieldValue2?.GetType() == typeof(KeyValuePair<String,Object>))
                                {  // boxed version of a value is a keypair, not a value
                                    structFieldValue2 = ((KeyValuePair<String,Object>)structFieldValue2).Value;
                                }
                            }
                            else
                            {
                                structFieldValue2 = null;
                            }
                        }
                        if (structField.MetaData.MetadataType == MetadataTypes.Struct)
                        {
                            // Nested structs share aRow and aIndentLevel by reference, so row
                            // numbers keep counting across nesting levels.
                            AddAndFillControls(aCreating, structFieldValue2, structField.MetaData, ref aIndentLevel, ref aRow);
                        }
                        else
                        {                
                            // The row is incremented before naming, so the first editor is row 1,
                            // the row SetValue checks for.
                            aRow++;
                            String nameForEditCtrl = NameForEditCtrl(aRow);
                            String nameForField = structField.MetaData.IsArray ? (structField.MetaData.Name + @"[" + i.ToString() + @"]") : structField.MetaData.Name;
                            ElementEditorBase el = null;
                            // While building, the editor type is chosen in this order: enum,
                            // Unicode string, unsigned (by type or by hex or unsigned format),
                            // then signed.
                            if (aCreating)
                            {
                                Point location = new Point(LocationX(aIndentLevel), LocationY(aRow));
                                Metadata modmeta = structField.MetaData;
                                Int32 numBits = 0;
                                if (structField.MetaData.MetadataType == MetadataTypes.Enum)
                                {
                                    el = new ElementEditorEnum();
                                }
                                else if (structField.MetaData.SimpleType == SimpleElementTypes.StringUnicode)
                                {
                                    el = new ElementEditorStringUnicode();
                                }
                                else if (structField.MetaData.SimpleType == SimpleElementTypes.Uint8 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Uint16 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Uint32 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Uint64 ||
                                         structField.MetaData.Format.ToUpperInvariant() == "UNSIGNED_DECIMAL" ||
                                         structField.MetaData.Format.ToUpperInvariant() == "HEXADECIMAL" )
                                {
                                    numBits = BitsForSimpleType(structField.MetaData.SimpleType);
                                    if (numBits == 0)
                                    {  // no fixed width for this type, so we will allocate 64 bits and chop off unneeded bits
                                         numBits = 64;
                                    }
                                    // A narrower declared field width shrinks the range. Example:
                                    // a Uint32 with ElemBitWidth 12 uses 12 bits.
                                    if (structField.ElemBitWidth > 0 && structField.ElemBitWidth < numBits)
                                    {
                                        numBits = structField.ElemBitWidth;
                                    }
                                    // This builds an all-ones mask of numBits bits. Example: 12
                                    // bits gives 0xFFF = 4095. With 64 bits the shift is zero and
                                    // the Int64 holds -1, which is why the comparisons below are
                                    // done as UInt64.
                                    Int64 maxVal = (Int64)(0xFFFFFFFFFFFFFFFF >> (64 - numBits));
                                    Int64 minVal = 0; //seems to be the same for all unsigned types - struct could restrict other values
                                    // The struct's Min can only raise the lower bound, never lower
                                    // it below zero.
                                    if (minVal < structField.MetaData.Min)
                                    {  // if there is a min value restriction in the struct, we build a new metadata to enforce this
                                        minVal = structField.MetaData.Min;
                                    }
                                    // The unsigned comparison keeps a full 64-bit mask from being
                                    // treated as -1 and wrongly replaced by a smaller Max.
                                    if ((UInt64)maxVal > (UInt64)structField.MetaData.Max)
                                    {  // if there is a max value restriction in the struct, we build a new metadata to enforce this
                                        maxVal = structField.MetaData.Max;
                                    }
                                    // The copy carries the narrowed range. A SIGNED_DECIMAL format
                                    // is blanked here so the unsigned editor does not reformat the
                                    // value as signed.
                                    if (structField.MetaData.Min != minVal || structField.MetaData.Max != maxVal || 
                                        structField.MetaData.Format.ToUpperInvariant() == "SIGNED_DECIMAL" )
                                    {  // metadata for the editor is different from the struct, or we are issuing something which will be re-formatted and cause errors
                                        modmeta = new Metadata(
                                            structField.MetaData.Uid,
                                            structField.MetaData.Psid,
                                            structField.MetaData.Name,
                                            structField.MetaData.Label,
                                            structField.MetaData.SimpleType,
                                            structField.MetaData.AccessRight,
                                            structField.MetaData.IsInternal,
                                            structField.MetaData.IsArray,
                                            structField.MetaData.ArrayMinLength,
                                            structField.MetaData.ArrayMaxLength,
                                            structField.MetaData.Description,
                                            minVal,
                                            maxVal,
                                            MetadataTypes.None,
                                            structField.MetaData.Format.ToUpperInvariant() != "SIGNED_DECIMAL" ? structField.MetaData.Format : @"",
                                            structField.MetaData.DescriptionInternal,
                                            structField.MetaData.Oid,
                                            structField.MetaData.SourceReference,
                                            structField.MetaData.Units,
                                            structField.MetaData.NumIndexes );
                                        modmeta.SetDetails(structField.MetaData.Details);                            
                                    }
                                    el = new ElementEditorUInt();
                                    ((ElementEditorUInt)el).FieldWidth = numBits;
                                }
                                else if (structField.MetaData.SimpleType == SimpleElementTypes.Int8 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Int16 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Int32 ||
                                         structField.MetaData.SimpleType == SimpleElementTypes.Int64 )
                                {
                                    numBits = BitsForSimpleType(structField.MetaData.SimpleType);
                                    if (numBits == 0)
                                    { // no fixed width for this type, so we will allocate 64 bits and chop off unneeded bits
                                        numBits = 64;
                                    }
                                    if (structField.ElemBitWidth > 0 && structField.ElemBitWidth < numBits)
                                    {
                                        numBits = structField.ElemBitWidth;
                                    }
                                    // An arithmetic shift keeps the sign of MinValue. Example: 8
                                    // bits give max 127 and min -128.
                                    Int64 maxVal = 0x7FFFFFFFFFFFFFFF >> (64 - numBits);
                                    Int64 minVal = Int64.MinValue >> (64 - numBits);
                                    // With a 1-bit field the shifts give the range -1..0, so it is
                                    // replaced by 0..1. The width of 2 then becomes FieldWidth -2.
                                    if (structField.ElemBitWidth == 1)
                                    {  // boolean uses an Int, and 1 bit, so we fix the numbers up here
                                        maxVal = 1;
                                        minVal = 0;
                                        numBits = 2;
                                    }
                                    if (minVal < structField.MetaData.Min)
                                    {  // if there is a min value restriction in the struct, we build a new metadata to enforce this
                                        minVal = structField.MetaData.Min;
                                    }
                                    if (maxVal > structField.MetaData.Max)
                                    {  // if there is a max value restriction in the struct, we build a new metadata to enforce this
                                        maxVal = structField.MetaData.Max;
                                    }
                                    // Signed fields always get a SIGNED_DECIMAL copy of the
                                    // metadata unless both the range and the format already match.
                                    if (structField.MetaData.Min != minVal ||
                                        structField.MetaData.Max != maxVal ||
                                        structField.MetaData.Format.ToUpperInvariant() != "SIGNED_DECIMAL" )
                                    {  // metadata for the editor is different from the struct, or we are issuing something which will be re-formatted and cause errors
                                        modmeta = new Metadata(
                                            structField.MetaData.Uid,
                                            structField.MetaData.Psid,
                                            structField.MetaData.Name,
                                            structField.MetaData.Label,
                                            structField.MetaData.SimpleType,
                                            structField.MetaData.AccessRight,
                                            structField.MetaData.IsInternal,
                                            structField.MetaData.IsArray,
                                            structField.MetaData.ArrayMinLength,
                                            structField.MetaData.ArrayMaxLength,
                                            structField.MetaData.Description,
                                            minVal,
                                            maxVal,
                                            MetadataTypes.None,
                                            @"SIGNED_DECIMAL",
                                            structField.MetaData.DescriptionInternal,
                                            structField.MetaData.Oid,
                                            structField.MetaData.SourceReference,
                                            structField.MetaData.Units,
                                            structField.MetaData.NumIndexes );
                                        modmeta.SetDetails(structField.MetaData.Details);                            
                                    }
                                    el = new ElementEditorInt();
                                    ((ElementEditorInt)el).FieldWidth = -numBits; // -ve so the sign is forced even if value is positive
                                }
                                // When no branch matches, el stays null and no editor is made. The
                                // row number is still used up, so edit names can skip rows and
                                // ReadFromControls skips them too.
                                if (el != null)
                                {
                                    // The editor's properties are set between BeginInit and
                                    // EndInit so they are applied as one batch.
                                    el.BeginInit();
                                    el.Metadata = modmeta;
                                    el.Units = structField.MetaData.Units + @" // " + nameForField;
                                    el.BackColor = System.Drawing.SystemColors.Window;
                                    el.Cursor = System.Windows.Forms.Cursors.IBeam;
                                    el.ElementName = @"";
                                    el.ForeColor = System.Drawing.SystemColors.ControlText;
                                    el.Location = location;
                                    el.Name = nameForEditCtrl;        
                                    // The tab order follows the row order from top to bottom.
                                    el.TabIndex = aRow;
                                    Controls.Add(el);
                                    el.EndInit();
                                }
                            }
                            else
                            {  // find the existing editor
                                // When refilling, the editor is found by its row name. If it is
                                // missing, this row gets no value and no map entry.
                                Control[] eds = Controls.Find(nameForEditCtrl, false);
                                if (eds.Length > 0)
                                {
                                    el = (ElementEditorBase)eds[0];
                                }
                            }
                            if (el != null)
                            {  
                                // save the struct values keyed to the control so the value can be written back
                                // when necessary
                                if (structValues != null)
                                {
                                    // Each editor maps to the dictionary that directly holds its
                                    // field. ReadFromControls writes back into these same
                                    // dictionary objects that make up mValue.
                                    mControlMap[nameForEditCtrl] = structValues;
                                }
                                // In fill mode a null value is still assigned, so an existing
                                // editor gets cleared rather than keeping a stale value.
                                if (aCreating == false || structFieldValue2 != null)
                                {  // when creating a new struct, we don't set a value if it is null, because the
                                   // control will otherwise go wrong i.e. it won't know it is zero and it will be zero
                                   // but will display as blank
                                    el.Value = structFieldValue2;
                                }
                            }
                        }
                    }
                    if(structField.MetaData.IsArray)
                    {
                        aIndentLevel--;
                    }
                }
                // The closing brace goes back to the same indent as its opening brace.
                aIndentLevel--;
                // add closing } to the label side
                mBlankRows++;
                if (aCreating)
                {
                    Label label = new Label();
                    label.AutoSize = true;
                    label.Location = new System.Drawing.Point(LocationX(aIndentLevel), LocationY(aRow));
                    // The closing label reuses the opening label's number with a "b" suffix, so
                    // the pair can be matched up.
                    label.Name = nameForLabelCtrl + @"b";
                    label.Text = @"} // " + comment;
                    Controls.Add(label);        
                }
            }
            MessageHandler.DebugExit();
        }

        // goes through starting with the control label name, looking at all the sub elements
        // getting their values and setting them in the associated dictionary.
        public void ReadFromControls(Metadata aMetadata, ref Int32 aRow)
        {
            // create and or fill struct elements
            MessageHandler.DebugEntry();
            // This walks the structure in the same order as AddAndFillControls and copies every
            // editor value back into its mapped dictionary in place.
            if (aMetadata.MetadataType == MetadataTypes.Struct)
            {
                
                // add the items within { ... }
                foreach (StructField structField in aMetadata.Details.StructFields) 
                {		
                    String fieldName = structField.MetaData.Name;
                    Int32 noOfValsExpected = NoOfValsExpectedInField(structField);
                    if (structField.MetaData.IsArray && structField.MetaData.MetadataType == MetadataTypes.Struct)
                    {
                        // in the case of an array of structs, the size of the elements in the array
                        // are determined by the maximum width of the fields in the struct                    
                        Int32 structWidth = 8;
                        foreach (StructField fld in structField.MetaData.Details.StructFields)
                        {
                            Int32 widthReqd = fld.ElemLsbBitPos + fld.ElemBitWidth;
                            if (widthReqd > structWidth)
                            {
                                structWidth = widthReqd;
                            }
                        }
                        noOfValsExpected = structField.ElemBitWidth / structWidth;
                    }

                    for(Int32 i=0;i<noOfValsExpected;i++)
                    {
                        if (structField.MetaData.MetadataType == MetadataTypes.Struct)
                        {
                            ReadFromControls(structField.MetaData, ref aRow);
                        }
                        else 
                        {                
                            aRow++;
                            String nameForEditCtrl = NameForEditCtrl(aRow);
                            Control[] eds = Controls.Find(nameForEditCtrl, false);
                            Control ed = (eds.Length > 0) ? eds[0] : null;
                            if (ed != null )
                            {
                                Object val = ((ElementEditorBase)ed).Value;
                                Dictionary<String,Object> structValues = null;
                                // Rows with no editor, or no map entry because the struct values
                                // were null, are skipped.
                                if (mControlMap.TryGetValue(nameForEditCtrl,out structValues))
                                {
                                    if (structValues != null)
                                    {
                                        if (structField.MetaData.IsArray)
                                        {
                                            Object[] arr = (Object[])structValues[structField.MetaData.Name];
                                            // If the array is null or too short, the edited value
                                            // is dropped rather than growing the array.
                                            if (arr != null && arr.Length > i)
                                            {
                                                // The value is stored wrapped in a KeyValuePair,
                                                // which AddAndFillControls unwraps when it refills.
                                                arr[i] = new KeyValuePair<String,Object>(structField.MetaData.Name, val);
                                            }
                                        }
                                        else
                                        {
                                            // The indexer adds the key when the field is not
                                            // present yet.
                                            structValues[structField.MetaData.Name] = val;
                                        }
                                    }
                                }                           
                            }
                        }
                    }
                }
            }
            MessageHandler.DebugExit();
        }


        #endregion

        #region Construction and Destruction

        public /* construct */ StructEditorGeneric()
        {
            MessageHandler.DebugEntry();
            mBlankRows = 0;
            InitializeComponent();
            MessageHandler.DebugExit();
        }

        #endregion

        #region Public implementation

        #endregion

        #region Public Properties

        public override String EditorFor
        { get { return @"generic_struct"; } }

        public override String AdditionalInformation
        {  get { return String.Empty; } }

        public override Control EditControl
        { get { return this; } }
        

        protected override Size EditControlInternalSize
        { get { return Size.Empty; } }

        protected internal override Boolean ParseMetadata(Metadata metadata)
        {
            MessageHandler.DebugEntry();

            // This rebuilds all added controls from the values kept by the last SetValue. Before
            // any value has been set, the editors are created empty.
            this.SuspendLayout();
            DeleteAddedControls();
            mBlankRows = 0;

            Int32 row = 0;
            Int32 indent = 0;
            AddAndFillControls(true, mStructValues, this.Metadata, ref indent, ref row);

            // The last added control is the outer closing brace. The height grows to its bottom
            // plus one editor height but never shrinks.
            if (Controls.Count > 0)
            {
                Control lastControl = Controls[Controls.Count - 1];
                Int32 winsize = lastControl.Location.Y + lastControl.Size.Height + STRUCT_EDIT_CTRL_HEIGHT;
                if (winsize > Size.Height)
                {
                    Size = new System.Drawing.Size(Size.Width, winsize);
                }
            }
            ResumeLayout(true);
            MessageHandler.DebugExit(false);
            return false;
        }

        protected internal override Boolean ActivateEditor()
        {
            MessageHandler.DebugEntry();
            // Nothing to do here - no fancy field creation - abstract
            MessageHandler.DebugExit(false);
            return false;
        }

        /// <summary>
        /// Every child control, labels included, is enabled or disabled together.
        /// </summary>
        protected internal override Boolean ReadOnly
        {
            set 
            { 
                Boolean enabled = !value;
                foreach (Object ctrl in this.Controls)
                {
                    ((System.Windows.Forms.Control)ctrl).Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Edited values are written into the existing dictionaries in place. This always returns
        /// true.
        /// </summary>
        protected internal override Boolean ValidateValue()
        {
            MessageHandler.DebugEntry();
            Int32 row = 0;
            ReadFromControls(this.Metadata, ref row);
            // we don't need to do anything, as we should be operating on the original value
            // returned in the dictionary through the push-down map - so we dont need to call
            // set() function i.e.: SetMetadataValue(Handle, UId, Metatype, Value);
            MessageHandler.DebugExit(true);
            return true;
        }

        protected internal override Boolean SetValue()
        {
            // the struct editor doesn't have any one single control which can display the value, so the
            // field controls are created (or filled if they already exist) from the struct values
            MessageHandler.DebugEntry();
            // A value that is not a Dictionary<String, Object> becomes null, and the editors are
            // then built without values.
            mStructValues = mValue as Dictionary<String, Object>;
            // The map is rebuilt before filling so its entries point at the dictionaries of the
            // new value.
            mControlMap = new Dictionary<String,Dictionary<String,Object>>();
            Int32 row = 0;
            Int32 indent = 0;
            mBlankRows = 0;
            this.SuspendLayout();
            // Only the presence of the row 1 editor decides between building and refilling. When
            // it exists, the existing controls are refilled in place, and the layout and resize
            // steps run only when building.
            Boolean creating = Controls.Find(NameForEditCtrl(1), false).Length == 0; // if we already have controls, we will just need to fill them
            AddAndFillControls(creating, mStructValues, this.Metadata, ref indent, ref row);
            if (creating && Controls.Count > 0)
            {
                Control lastControl = Controls[Controls.Count - 1];
                Int32 winsize = lastControl.Location.Y + lastControl.Size.Height + STRUCT_EDIT_CTRL_HEIGHT;
                if (winsize > Size.Height)
                {
                    Size = new System.Drawing.Size(Size.Width, winsize);
                }
            }
            // A layout pass runs only when controls were added.
            ResumeLayout(creating);
            MessageHandler.DebugExit(false);
            return false;
        }

        /// <summary>
        /// Override method called when font changed. This method will try to match
        /// the font of the editor to that of the editor's parent i.e. the grid cell
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnFontChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();
            base.OnFontChanged(e);
            // Only the labels take the parent's font. The editors keep their own.
            if(this.Parent != null)
            {
                foreach (Control ctrl in Controls)
                {
                    Label lbl = ctrl as Label;
                    if (lbl != null)
                    {
                        lbl.Font = this.Parent.Font;
                    }
                }
            }
            Size = ResizeControls();
            MessageHandler.DebugExit();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Dispose any added resources
        /// </summary>
        /// <param name="disposing">True if managed resources disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Method to set up the editor
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // StructEditorGeneric
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "StructEditorGeneric";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(599, 102);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
