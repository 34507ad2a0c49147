/*
 * Battle command for one hit from an attacker on a target: damage, critical and animation-skip
 * flags, a boss total damage value, and optionally the defeat commands the hit caused. Two
 * callbacks can be attached after construction. With them, consumers can ask whether this hit is
 * the last one and read a live boss total instead of the value given at creation.
 */
namespace ProjectRpg
{
    using System;
    using System.Runtime.CompilerServices;

    public class CommandDamage : CommandInfo
    {
        /// <summary>
        /// The checker is passed this command itself when invoked.
        /// </summary>
        private Func<CommandDamage, bool> OnCheckerLastDamage;
        private Func<int> OnGetBossTotalDamage;

        public CommandDamage(int attackerHandle, int targetHandle, int damage, int bossTotalDamage, bool isCritical, bool isIgnoreAnimation)
        {
            this.CommandID = CommandID.Damage;
            base.OwnerHandle = attackerHandle;
            base.TargetHandle = targetHandle;
            this.Damage = damage;
            this.InputedBossTotalDamage = bossTotalDamage;
            this.IsCritical = isCritical;
            this.IsIgnoreAnimation = isIgnoreAnimation;
            // Defeats and both callbacks stay null until their setters are called.
            this.DefeatInfos = null;
            this.OnCheckerLastDamage = null;
            this.OnGetBossTotalDamage = null;
        }

        public void SetCommandDefeats(CommandDefeat[] defeats)
        {
            this.DefeatInfos = defeats;
        }

        public void SetLastDamageCheckFunc(Func<CommandDamage, bool> onChecker)
        {
            this.OnCheckerLastDamage = onChecker;
        }

        public void SetGetBossTotalDamageFunc(Func<int> onFunc)
        {
            this.OnGetBossTotalDamage = onFunc;
        }

        /// <summary>
        /// False when no checker has been set.
        /// </summary>
        public bool InvokeLastDamageChecker() =>
            ((this.OnCheckerLastDamage != null) && this.OnCheckerLastDamage(this));

        /// <summary>
        /// Falls back to the constructor value when no callback is set; e.g. created with 5000 and
        /// no callback, it returns 5000.
        /// </summary>
        public int GetRuntimeBossTotalDamage() =>
            ((this.OnGetBossTotalDamage == null) ? this.InputedBossTotalDamage : this.OnGetBossTotalDamage());

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), damage({this.Damage}), isCritical({this.IsCritical}), IsIgnoreAnimation({this.IsIgnoreAnimation}), InputedBossTotalDamage({this.InputedBossTotalDamage})";

        public int Damage { get; private set; }

        public int InputedBossTotalDamage { get; private set; }

        public bool IsCritical { get; private set; }

        public bool IsIgnoreAnimation { get; private set; }

        public CommandDefeat[] DefeatInfos { get; private set; }
    }
}
