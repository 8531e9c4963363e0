/*
 * Abstract base for a booster that holds a count of uses and the score still needed to earn the
 * next one, copying both into its BoosterSave on every change. Initialize must run before either
 * value changes, because both setters write into Save. AddScore counts the requirement down and
 * grants a use when it runs out. Activate and Deactivate flip IsActive and raise OnChangeState.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters
{
    public abstract class Booster
    {
        public event Action<int> OnChangeAmount;

        public event Action<bool> OnChangeState;

        public int Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                Save.Amount = _amount;
                OnChangeAmount?.Invoke(_amount);
            }
        }

        private int RequireBeforeAddNew
        {
            get => _requireBeforeAddNew;
            set
            {
                _requireBeforeAddNew = value;
                Save.RequireBeforeAddNew = _requireBeforeAddNew;
            }
        }

        private int _amount;
        private int _requireBeforeAddNew;

        public bool IsActive { get; private set; }

        public BoosterData Data { get; private set; }
        
        public BoosterSave Save { get; private set; }

        public virtual void Initialize(BoosterData data, BoosterSave save)
        {
            Data = data;
            Save = save;
            if (save != null)
            {
                Amount = save.Amount;
                RequireBeforeAddNew = save.RequireBeforeAddNew;
            }
            else
            {
                // The save is created before Amount is assigned, because the Amount setter writes
                // into Save.
                Save = new BoosterSave
                {
                    Amount = data.DefaultAmount,
                    Type = data.Type
                };
                Amount = data.DefaultAmount;
                RequireBeforeAddNew = Data.Score;
            }
        }
        
        public void AddScore(float score)
        {
            RequireBeforeAddNew -= (int)score;
            if (RequireBeforeAddNew > 0) return;
            Amount++;
            // Leftover score carries into the next threshold. With Data.Score 100, a requirement
            // of 30 and a gain of 50, the requirement drops to -20, Amount rises by one, and the
            // new requirement is 100 - 20 = 80.
            RequireBeforeAddNew = Data.Score - Math.Abs(RequireBeforeAddNew);
        }

        public virtual bool CanActivate() => Amount > 0;

        public virtual void Activate()
        {
            IsActive = true;
            OnChangeState?.Invoke(IsActive);
        }

        public virtual void Deactivate()
        {
            IsActive = false;
            OnChangeState?.Invoke(IsActive);
        }
    }
}
