/*
 * Keeps a preflop diagram's size id and edge length alongside the filter handling of its base, and
 * offers commands that step to another allowed size. SetModel, SetSize and both commands set
 * SizeId and Edge together from one PreflopDiagramAllowedSizes entry. The last three also record
 * that id in ConfigPreflopDiagram as the last created size. GetModel saves only SizeId, and Edge
 * is derived from it again on load.
 */
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int sizeId;
        private double edge;
        private ICommand increasePreflopDiagramSizeCommand;
        private ICommand decreasePreflopDiagramSizeCommand;

        public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
        {
            this.undoRedoManager = undoRedoManager;
            IncrementSizeCommand = new RelayCommand(IncrementSizeExecute);
            DecrementSizeCommand = new RelayCommand(DecrementSizeExecute);
        }

        public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
        {
            model.SizeId = SizeId;

            // The base then writes FilterId into the same model.
            return base.GetModel(model);
        }

        public override void SetModel(PreflopDiagramOptions model)
        {
            SizeId = model.SizeId;
            // Edge is taken from the size table rather than the model, so it matches the id.
            Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;

            base.SetModel(model);
        }

        public int SizeId
        {
            get => sizeId;
            set
            {
                sizeId = value;
                RaisePropertyChanged("SizeId");
            }
        }

        public double Edge
        {
            get => edge;
            set
            {
                edge = value;
                RaisePropertyChanged("Edge");
            }
        }

        public ICommand IncrementSizeCommand
        {
            get => increasePreflopDiagramSizeCommand;
            set => increasePreflopDiagramSizeCommand = value;
        }

        public ICommand DecrementSizeCommand
        {
            get => decreasePreflopDiagramSizeCommand;
            set => decreasePreflopDiagramSizeCommand = value;
        }

        public void SetSize(PreflopDiagramSize size)
        {
            SizeId = size.Id;
            Edge = size.Edge;
            ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
        }

        public void IncrementSizeExecute()
        {
            // Takes the first entry whose edge is larger than the current one. For example, with
            // edges 100, 150 and 200 and Edge 150, it picks 200. If no edge is larger, nothing
            // changes.
            foreach (PreflopDiagramSize diagramSize in PreflopDiagramAllowedSizes.Sizes)
            {
                if (diagramSize.Edge > Edge)
                {
                    SizeId = diagramSize.Id;
                    Edge = diagramSize.Edge;
                    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = diagramSize.Id;
                    break;
                }
            }
        }

        public void DecrementSizeExecute()
        {
            // Scans from the end for the first edge smaller than the current one. With edges 100,
            // 150 and 200 and Edge 150, it picks 100. If none is smaller, index reaches -1 and the
            // size stays as it is.
            int index = PreflopDiagramAllowedSizes.Sizes.Count - 1;
            while (index >= 0)
            {
                PreflopDiagramSize nextSize = PreflopDiagramAllowedSizes.Sizes[index];
                if (nextSize.Edge < Edge)
                {
                    SizeId = nextSize.Id;
                    Edge = nextSize.Edge;
                    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = nextSize.Id;
                    break;
                }

                --index;
            }
        }
    }
}
