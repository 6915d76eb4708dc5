using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Statistic;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Edits a statistical expression. Verify checks that it parses, that every [id] names a filter,
    /// and, when ShouldBeBoolean, that it gives a boolean; an edit clears the verification.
    /// </summary>
    public class StatisticalExpressionViewModel : ViewModelBase<StatisticalExpression>
    {
        private string value;
        private bool isVerified;

        public StatisticalExpressionViewModel(StatisticalExpression model, bool setModel) : base(model, setModel)
        {
            VerifyCommand = new RelayCommand(Verify);
        }

        public bool ShouldBeBoolean { get; set; }

        public string Value
        {
            get => value;
            set
            {
                // Any edit invalidates an earlier verification.
                this.value = value;
                IsVerified = false;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public bool IsVerified
        {
            get => isVerified;
            private set
            {
                isVerified = value;
                RaisePropertyChanged(nameof(IsVerified));
            }
        }

        public ICommand VerifyCommand { get; }

        public override void SetModel(StatisticalExpression model)
        {
            base.SetModel(model);
            // The field is set directly, so loading a model neither clears IsVerified nor raises a
            // Value change.
            value = model?.Value;
        }

        public override StatisticalExpression GetModel(StatisticalExpression model)
        {
            // The model argument is ignored and a new object is built. Blank or whitespace-only
            // text is stored as null.
            return new StatisticalExpression { Value = string.IsNullOrWhiteSpace(Value) ? null : Value };
        }

        private void Verify()
        {
            var expression = new StatisticalExpression { Value = Value };
            // A null result counts as failure. Every filter id must also name an existing Filter.
            object result = ExpressionHelper.TryEvaluate(expression, null);
            IsVerified = result != null && (!ShouldBeBoolean || result is bool) &&
                         ExpressionHelper.GetFilterIds(expression).All(x => x.IsValidEntityId<Filter>());
        }
    }
}
