/*
 * Command for a character using the skill in a given slot on a target at a given skill step, with
 * the camera play type for its presentation. A BattleTurnJobSkillTask can be attached after
 * construction.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandUseSkill : CommandInfo
    {
        public CommandUseSkill(int ownerHandle, int skillSlot, int targetHandle, SkillCameraPlayRule.PlayType playType, int skillStep)
        {
            this.CommandID = CommandID.UseSkill;
            base.OwnerHandle = ownerHandle;
            base.TargetHandle = targetHandle;
            this.SkillSlot = skillSlot;
            this.CameraPlayType = playType;
            this.SkillStep = skillStep;
            this.JobTask = null;
        }

        /// <summary>
        /// Only drops the task reference; it runs when the garbage collector finalizes the command.
        /// </summary>
        ~CommandUseSkill()
        {
            this.JobTask = null;
        }

        public void SetBattleTurnJobSkillTask(BattleTurnJobSkillTask jobTask)
        {
            this.JobTask = jobTask;
        }

        public override string ToString()
        {
            return $"Command[{this.CommandID}] caster({base.OwnerHandle}), skillSlot({this.SkillSlot}), target({base.TargetHandle}), SkillStep({this.SkillStep})";
        }

        public int SkillSlot { get; private set; }

        public BattleTurnJobSkillTask JobTask { get; private set; }

        public SkillCameraPlayRule.PlayType CameraPlayType { get; private set; }

        /// <summary>
        /// The skill camera is used for any play type other than None.
        /// </summary>
        public bool IsUseSkillCamera =>
            (this.CameraPlayType != SkillCameraPlayRule.PlayType.None);

        public int SkillStep { get; private set; }
    }
}
