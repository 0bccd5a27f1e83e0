// MonsterInfo.bossType values
public enum EnemyBossType {
    None = 0,
    ALMIGHTY = 2,
}
