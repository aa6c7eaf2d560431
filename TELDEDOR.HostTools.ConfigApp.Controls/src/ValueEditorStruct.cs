/*
 * Gives a structured value an editor. Plugin struct editors are chosen by struct type name, and
 * anything else falls back to a generic field editor. The static constructor runs once, before
 * first use of the class. It fills a name-to-type table from assemblies matching the ConfigApp
 * wildcard. CreateElementEditor looks the metadata's struct type name up in that table, creates
 * the editor it finds and hands it to AddElementEditor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELDEDOR.Hyd.ConfigurationTools;
using System.Diagnostics.CodeAnalysis;
using TELDEDOR.HostTools.Common.Util;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public sealed partial class ValueEditorStruct : ValueEditorBase
    {
        /// <summary>
        /// Maps each plugin's EditorFor name to its editor type. The static constructor fills it,
        /// and CreateElementEditor only reads it. Keys use the default comparer, so lookups are
        /// case-sensitive, unlike the upper-cased switch below.
        /// </summary>
        private static readonly Dictionary<string, Type> sStructEditors = new Dictionary<string, Type>();

        #region Static constructor. Used to search for assemblies containing struct editors

        // Look for StructEditor implementations in *.ConfigApp.*.dll assemblies
        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods", Justification = "Assert")]
        static ValueEditorStruct()
        {
            MessageHandler.DebugEntry();

            string configAppWildcard = "*.ConfigApp.*.dll";
            ImplementorsOf<StructEditorBase> structEditorPlugins = new ImplementorsOf<StructEditorBase>();

            foreach (Type implementor in structEditorPlugins.Find(configAppWildcard, new StructEditorAssemblyAttribute()))
            {
                // The instance is created only to read EditorFor and is disposed straight away.
                // Activator.CreateInstance needs each plugin type to have a public parameterless
                // constructor.
                StructEditorBase structEditor = (StructEditorBase)Activator.CreateInstance(implementor);
                string editorFor = structEditor.EditorFor;

                // When two plugins claim the same name, the first one found is kept and later ones
                // are ignored.
                if (!sStructEditors.ContainsKey(editorFor))
                {
                    sStructEditors.Add(editorFor, implementor);
                }
                structEditor.Dispose();
            }

            MessageHandler.DebugExit();
        }

        #endregion


        #region Constructors 

        public ValueEditorStruct()
        {
            MessageHandler.DebugEntry();
            
            InitializeComponent();

            MessageHandler.DebugExit();
        }

        #endregion


        #region Disposal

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
        protected internal override bool CreateElementEditor()
        {
            MessageHandler.DebugEntry();

            bool createdEditor = false;
            // Matches regardless of case. When it matches, the plugin table is skipped and the
            // name reaches the switch's default branch, so the generic editor is used.
            bool supportPowerSetting = this.Metadata.Details.EnumStructTypeName.ToUpperInvariant() == "ENHANCED_POWER_SETTING";

            // First look for a custom editor
            Type customEditor = null;
            StructEditorBase editor = null;
            // The lookup uses the type name exactly as given, so a plugin registered under a
            // different case is not found.
            if (!supportPowerSetting && sStructEditors.TryGetValue(this.Metadata.Details.EnumStructTypeName, out customEditor))
            {
                editor = (StructEditorBase)Activator.CreateInstance(customEditor);
                this.AddElementEditor(editor);
                createdEditor = true;
            }
            else // else create a generic one
            {
                switch (this.Metadata.Details.EnumStructTypeName.ToUpperInvariant())
                {
                    case "GPIO_ASSIGNMENTS_TABLE_T":
                        // No editor is added and the method returns false, so the base control
                        // reports this struct type as not supported.
                        break;

                    // These structs have code for packing into data block
                    case "BDADDR":
                    // These names share the default branch, so they get the same generic editor as
                    // any unlisted name.
                    case "TEMPERATURE_CALIBRATION":
                    case "LC_FC_LWM":
                    case "PROTOCOL_INFO":
                    default:
                        editor = new StructEditorGeneric();
                        this.AddElementEditor(editor);
                        createdEditor = true;
                        break;
                }
            }

            MessageHandler.DebugExit(createdEditor);
            return (createdEditor);
        
        }

        #endregion

        #endregion
   
    }
}
