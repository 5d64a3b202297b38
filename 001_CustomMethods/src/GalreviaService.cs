// The game's service namespace; SupporterController imports it.
namespace Galrevia.Service
{
}
