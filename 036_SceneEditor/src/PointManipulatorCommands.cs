/*
 * Adds point-editing commands for the design view and a context-menu command that opens a geometry
 * screen creator. Init registers the commands with the command service, finds the DesignView
 * plugin and listens for repository child inserts. DoCommand then switches the design view's
 * active manipulator, records a reset of an object's points, or opens the creator.
 * GetPopupCommandTags stores the right-clicked model in m_selectedModel, so a popup must offer the
 * geometry screen command before DoCommand can use that model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pridaren.Editors.Services;
using Belravel.Atf.Rendering.Dom;
using System.IO;

using Belravel.Atf;
using Belravel.Atf.Direct2D;
using Belravel.Atf.Applications;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Input;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Controls.Adaptable.Graphs;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Games;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using System.Xml.Serialization;
using System.Collections;

using Home.Core;
using Home.Object;
using Home.SceneEditor;
using Home.Scripting;
using Home.Editors;
using SceneEditor.Controls;
using SceneEditor.Commands;
using Home.Editors.Help;
using SceneEditor.Scripting;
using SceneEditor.Graphics;

namespace SceneEditor
{
    public class PointManipulatorCommands : CommandPlugin
    {
        //--------------------------------------------------------------------
        protected enum Command
        {
            MovePoints,
            ScalePoint,
            ResetPointsToValidShape,
            CreateGeometryScreen,
        }

        public override void ActivateTarget(CommandContext target)
        {
            // Nothing to do here...
        }

        public override bool CanDoCommand(object commandTag)
        {
            // Every command is enabled once a DesignView was found in Init, whatever the
            // selection; Fix Points does nothing when no suitable object is selected.
            if (m_designView != null && commandTag is Command)
                return true;
            return false;
        }

        //--------------------------------------------------------------------
        public override void DoCommand(object commandTag)
        {
            if (m_designView == null || !(commandTag is Command))
                return;
            Command cmd = (Command)commandTag;

            switch (cmd)
            {
                case Command.MovePoints:
                    // UpdateCommand checks the menu item by comparing ActiveManipulator with this
                    // same type, so these types must stay in step.
                    m_designView.RegisterManipulator(typeof(SceneEditor.Graphics.TranslatePointManipulator));
                    break;
                case Command.ScalePoint:
                    m_designView.RegisterManipulator(typeof(SceneEditor.Graphics.ScalePointManipulator));
                    break;
                case Command.ResetPointsToValidShape:
                    IPointManipulatable pointManipulator = null;
                    IRenderableNode renderable = null;
                    // From the case of only one object selected
                    List<Path<DomObject>> selectedCopy = new List<Path<DomObject>>(m_designView.LogicalSelection);
                    // Scans a copy of LogicalSelection and uses only the first selected object
                    // that supports both IRenderableNode and IPointManipulatable; other selected
                    // objects are not changed.
                    foreach (Path<DomObject> path in selectedCopy)
                    {
                        if (path.Last.CanCreateInterface<IRenderableNode>() && path.Last.CanCreateInterface<IPointManipulatable>())
                        {
                            renderable = path.Last.CreateInterface<IRenderableNode>();
                            pointManipulator = path.Last.CreateInterface<IPointManipulatable>();
                            break;
                        }
                    }

                    // With no qualifying object, nothing is run or recorded.
                    if (pointManipulator == null || renderable == null)
                        break;

                    Pridaren.Editors.Commands.Command command = new ResetPointsCommand(pointManipulator, renderable, "ResetPoints");
                    // Runs the reset and records it in the design view context's recorder, rather
                    // than changing the points directly.
                    m_designView.Context.Recorder.RecordAndDo(command);
                    break;
                case Command.CreateGeometryScreen:
                    IApplicationHostService applicationHost = LevelEditorApplication.Plugins.GetPlugin<IApplicationHostService>();
                    // Uses the model that GetPopupCommandTags stored for the last popup that
                    // offered this command.
                    GeometryScreenCreator creator = new GeometryScreenCreator(m_selectedModel);
                    creator.Show(applicationHost.MainForm);
                    break;
            }
        }

        //--------------------------------------------------------------------
        public override void UpdateCommand(object commandTag, CommandState state)
        {
            if (m_designView == null || !(commandTag is Command))
                return;

            switch ((Command)commandTag)
            {
                // Only the two manipulator commands get a check mark; state is left as it is for
                // the other commands.
                case Command.MovePoints: state.Check = m_designView.ActiveManipulator == typeof(TranslatePointManipulator); break;
                case Command.ScalePoint: state.Check = m_designView.ActiveManipulator == typeof(ScalePointManipulator); break;
            }
        }
        //--------------------------------------------------------------------
        public override IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            List<object> tags = new List<object>();
            // The geometry screen command is offered only when the clicked item is a DomObject
            // that can adapt to Model; any other click returns an empty list.
            if (clicked != null && clicked is DomObject)
            {
                DomObject obj = clicked as DomObject;
                if (obj.CanCreateInterface<SceneEditor.Graphics.Model>())
                {
                    tags.Add(Command.CreateGeometryScreen);
                    // Building the popup also stores the clicked object as a side effect, which
                    // the CreateGeometryScreen case reads later.
                    m_selectedModel = obj;
                }
            }
            return tags;
        }

        protected override bool Init(PluginDictionary plugins)
        {
            bool initialised = base.Init(plugins);
            if (initialised)
            {
                // Any object inserted into the repository that supports IPointManipulatable
                // registers both point manipulators with the design view.
                DomEditor.Repository.ChildInserted += new EventHandler<ChildEventArgs>(repository_ChildInserted);
                //--------------------------------------------------------------------
                ICommandService cmdService = plugins.GetPlugin<ICommandService>();
                // The ScalePoint tag appears as "Move Single Point" on Ctrl+R, and the MovePoints
                // tag appears as "Move All Points" on Ctrl+M.
                CommandServices.RegisterCommand(cmdService, Command.ScalePoint, StandardMenu.Edit, null, "Move Single Point", "Activate move single point manipulator",
                    Keys.R | Keys.Control, null, CommandVisibility.Menu, this);
                CommandServices.RegisterCommand(cmdService, Command.MovePoints, StandardMenu.Edit, null, "Move All Points", "Activate move all points manipulator",
                    Keys.M | Keys.Control, null, CommandVisibility.Menu, this);
                CommandServices.RegisterCommand(cmdService, Command.ResetPointsToValidShape, StandardMenu.Edit, null, "Fix Points", "Fixes the selected object's points to form a valid shape",
                    Keys.Q | Keys.Control, null, CommandVisibility.Menu, this);

                // This command gets no menu or shortcut, so it can only be reached through
                // GetPopupCommandTags.
                CommandServices.RegisterCommand(cmdService, Command.CreateGeometryScreen, null, null, "Create geometry screen", "Creates a geometry screen from a selected material in the scene", this);
                //--------------------------------------------------------------------
                m_designView = plugins.GetPlugin<DesignView>();
            }
            return initialised;
        }

        //--------------------------------------------------------------------
        void repository_ChildInserted(object sender, ChildEventArgs e)
        {
            if (e.NewChild.CanCreateInterface<IPointManipulatable>())
            {
                // Inserts that arrive before Init has found the design view register nothing.
                if (m_designView != null)
                {
                    m_designView.RegisterManipulator(typeof(TranslatePointManipulator));
                    m_designView.RegisterManipulator(typeof(ScalePointManipulator));
                }
            }
        }

        //--------------------------------------------------------------------
        DesignView m_designView;
        DomObject m_selectedModel;
    }
}
