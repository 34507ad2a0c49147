namespace ProjectRpg
{
    /// <summary>
    /// 빌드 시간에 인식 가능한 내용을 스크립터블 오브젝트로 생성합니다.
    /// </summary>
    public class BuildOption
        : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Values default to empty strings so an asset created without build data still serializes
        /// cleanly.
        /// </summary>
        public string JenkinsBuildNumber = string.Empty;
        public string GitCommitHash = string.Empty;
        public string GitBranch = string.Empty;
    }
}
