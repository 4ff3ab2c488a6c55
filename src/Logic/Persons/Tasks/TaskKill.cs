
/*
 * On activation, asks the person manager to remove its person. The task cannot be interrupted, and
 * since OnUpdate keeps returning Running it never finishes by itself.
 */
namespace Logic.Persons.Tasks
{
	public class TaskKill : Task
	{
		public TaskKill(Person person) : base(person)
		{
		}

		protected override bool isInterruptable
		{
			get
			{
				return false;
			}
		}

		protected override void OnActivated()
		{
			this.person.personManager.KillCharacterRequest(this.person.id);
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			return UpdateResult.Running;
		}
	}
}
