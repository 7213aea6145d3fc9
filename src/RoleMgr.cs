/*
 * Spawns the chosen role costume and pet at their anchor points, replacing the previous instance
 * each time. Start shows the saved choices. Switch2Role saves the costume choice before showing
 * it, while Switch2Pet only shows the pet.
 */
using UnityEngine;

/// <summary>
/// Shows the role costume and the pet in use in the main scene.
/// </summary>
public class RoleMgr : MonoBehaviour
{
    public static RoleMgr Instance;

    [SerializeField] Transform rolePoint;
    [SerializeField] Transform petPoint;

    Role role;
    Pet pet;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        showRole(SaveData.playerData.RecentUsingCostumeId);
        showPet(SaveData.playerData.RecentUsingPetId);
    }

    public void Switch2Role(int id)
    {
        SaveData.playerData.ChooseRoleCostume(id);
        showRole(id);
    }

    //PetView已保存选择
    public void Switch2Pet(int id)
    {
        showPet(id);
    }

    void showRole(int id)
    {
        if (role != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old and new roles
            // briefly share rolePoint.
            Destroy(role.gameObject);
        }
        GameObject roleObj = Instantiate(ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(id)._object, rolePoint);
        role = roleObj.GetComponent<Role>();
        role.Init(8, 1);
        role.SetStateTriger(Role.GameAction_Idle);
    }

    void showPet(int id)
    {
        if (pet != null)
        {
            Destroy(pet.gameObject);
        }
        //0为没有宠物
        if (id == 0)
        {
            // The old pet is removed before this check, so id 0 leaves no pet shown; the destroyed
            // pet still held in the field then compares equal to null in Unity.
            return;
        }
        GameObject petObj = Instantiate(ScriptableSingleton<PetSets>.Instance.GetPetConfig(id)._object, petPoint);
        pet = petObj.GetComponent<Pet>();
        pet.Init(1);
    }
}
